using System;
using Due.Utils;
using System.Runtime.InteropServices;

namespace Due.Security
{
    /*Classe per la gestione di utenti ed autorizzazioni*/
    [ComVisible(true)]
    public class Due_CredenzialiUtente
    {
        private string _uid;
        private string _pwd;

        /*Costruttore a due argomenti, per l'autenticazione*/
        public Due_CredenzialiUtente(string uid, string pwd)
        {
            // Null or empty values are rejected before the values are compared.
            if (!uid.HasContent()) { throw new System.ArgumentException("Impossibile validare un nome utente non valido"); }
            if (!pwd.HasContent()) { throw new System.ArgumentException("Impossibile validare una password non valida"); }
            // Any other pair throws ArgumentException. The constructor assigns the Uid and
            // Pwd fields once the pair is accepted.
            if (uid != "sa" || pwd != "YOUR_PASSWORD") { throw new System.ArgumentException("Le chiavi di autenticazione sono errate"); }
            _uid = uid;
            _pwd = pwd;
        }

        /*Recupero chiave primaria*/
        public string Uid
        {
            get { return _uid; }
            set { _uid = value; }
        }
        /*Recupero chiave primaria*/
        public string Pwd
        {
            get { return _pwd; }
            set { _pwd = value; }
        }

        /*Restituisce la rappresentazione testuale dell'istanza*/
        public override string ToString() { return "Credenziali:UID=" + this.Uid; }
    }
}
