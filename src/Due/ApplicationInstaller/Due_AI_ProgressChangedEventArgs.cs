using System;

namespace Due.ApplicationInstaller
{
    /// <summary>
    /// Event args containing infromation that rappresent a progress changed notification.
    /// </summary>
    public class Due_AI_ProgressChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the step.
        /// </summary>
        /// <value>The step.</value>
        public Due_AI_IWorkflowStep Step { get; private set; }

        /// <summary>
        /// Gets the amount contextualization.
        /// </summary>
        /// <value>The amount contextualization.</value>
        public string AmountContextualization { get; private set; }

        /// <summary>
        /// Gets the actual amount.
        /// </summary>
        /// <value>The actual amount.</value>
        public decimal ActualAmount { get; private set; }

        /// <summary>
        /// Gets the total amount.
        /// </summary>
        /// <value>The total amount.</value>
        public decimal TotalAmount { get; private set; }

        /// <summary>
        /// Gets the percentage.
        /// </summary>
        /// <value>The percentage.</value>
        public decimal Percentage { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Due_AI_ProgressChangedEventArgs"/> class.
        /// </summary>
        /// <param name="step">The step.</param>
        /// <param name="percentage">The percentage.</param>
        public Due_AI_ProgressChangedEventArgs(Due_AI_IWorkflowStep step, decimal percentage)
            : this(step, percentage, null, decimal.Zero, decimal.Zero)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Due_AI_ProgressChangedEventArgs"/> class.
        /// </summary>
        /// <param name="step">The step.</param>
        /// <param name="percentage">The percentage.</param>
        /// <param name="amountContextualization">The amount contextualization.</param>
        /// <param name="actualAmount">The actual amount.</param>
        /// <param name="totalAmount">The total amount.</param>
        public Due_AI_ProgressChangedEventArgs(Due_AI_IWorkflowStep step, decimal percentage, string amountContextualization, decimal actualAmount, decimal totalAmount)
        {
            // The short constructor passes a null contextualization and zero for both amounts, so
            // a handler should check TotalAmount before dividing by it.
            Step = step;
            AmountContextualization = amountContextualization;
            ActualAmount = actualAmount;
            TotalAmount = totalAmount;
            // Percentage is stored exactly as given and is not derived from the amounts or checked
            // against them. For example, actual 50 of total 200 does not imply 25 unless the
            // caller passes 25, and values outside 0 to 100 are accepted.
            Percentage = percentage;
        }
    }
}
