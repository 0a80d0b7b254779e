namespace Due.Windows.Forms
{
  partial class Due_WaitForm
  {
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.ProgressBar progressBar1;
    private System.Windows.Forms.Timer timer1;
    private System.Windows.Forms.Panel panel1;
    private Due_MemoryStatusControl due_MemoryStatusControl1;

    protected override void Dispose(bool disposing) {
      if (disposing && components != null) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      this.progressBar1 = new System.Windows.Forms.ProgressBar();
      this.timer1 = new System.Windows.Forms.Timer(this.components);
      this.panel1 = new System.Windows.Forms.Panel();
      this.due_MemoryStatusControl1 = new Due_MemoryStatusControl();
      this.panel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // progressBar1
      // 
      this.progressBar1.Dock = System.Windows.Forms.DockStyle.Top;
      this.progressBar1.Location = new System.Drawing.Point(0, 0);
      this.progressBar1.Name = "progressBar1";
      this.progressBar1.Size = new System.Drawing.Size(398, 44);
      this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
      this.progressBar1.TabIndex = 0;
      // 
      // timer1
      // 
      this.timer1.Enabled = true;
      this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
      // 
      // panel1
      // 
      this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.panel1.Controls.Add(this.due_MemoryStatusControl1);
      this.panel1.Controls.Add(this.progressBar1);
      this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panel1.Location = new System.Drawing.Point(0, 0);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(400, 68);
      this.panel1.TabIndex = 1;
      // 
      // due_MemoryStatusControl1
      // 
      this.due_MemoryStatusControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.due_MemoryStatusControl1.Location = new System.Drawing.Point(0, 50);
      this.due_MemoryStatusControl1.Name = "due_MemoryStatusControl1";
      this.due_MemoryStatusControl1.Size = new System.Drawing.Size(398, 16);
      this.due_MemoryStatusControl1.TabIndex = 1;
      // 
      // Due_WaitForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(400, 68);
      this.ControlBox = false;
      this.Controls.Add(this.panel1);
      this.DoubleBuffered = true;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "Due_WaitForm";
      this.ShowIcon = true;
      this.ShowInTaskbar = true;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Elaborazione in corso, attendere prego...";
      this.TopMost = true;
      this.panel1.ResumeLayout(false);
      this.ResumeLayout(false);
    }
  }
}
