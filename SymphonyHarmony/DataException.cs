using System;
using System.Net;

namespace Symphony.Harmony
{
    /// <summary>
    /// Base exception type for Symphony Harmony exception handling.
    /// </summary>
    public sealed class DataException : Exception
    {
        #region Constructors

        /// <summary>
        /// Normal exception message construction
        /// </summary>
        /// <param name="mnemonic">Exception mnemonic</param>
        /// <param name="message">Exception message</param>
        public DataException(string mnemonic, string message)
            : base(message)
        {
            // A mnemonic without a status code always maps to BadRequest; use the HttpStatusCode
            // constructor to choose another code.
            doConstructorLogic(HttpStatusCode.BadRequest, mnemonic);
        }

        /// <summary>
        /// Embedded exception message construction.
        /// </summary>
        /// <param name="mnemonic">Exception mnemonic</param>
        /// <param name="message">Exception message</param>
        /// <param name="inner">Embedded exception</param>
        public DataException(string mnemonic, string message, Exception inner)
            : base(message, inner)
        {
            doConstructorLogic(HttpStatusCode.BadRequest, mnemonic);
        }

        /// <summary>
        /// Normal exception message construction
        /// </summary>
        /// <param name="httpCode">Http error code to be returned</param>
        /// <param name="message">Exception message</param>
        public DataException(HttpStatusCode httpCode, string message)
            : base(message)
        {
            // This constructor takes no mnemonic, so it uses a fixed one. Reading it back through
            // Mnemonic just passes the same value on, where it is assigned again.
            mMnemonic = "HARMONY-HTTPRESPONSE";
            doConstructorLogic(httpCode, Mnemonic);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Construct the exception object
        /// </summary>
        /// <param name="HTTPCode">Status code of the response</param>
        /// <param name="mnemonic">Exception mnemonic</param>
        private void doConstructorLogic(HttpStatusCode HTTPCode, string mnemonic)
        {
            // Both fields must be set before WriteException runs, because the exception is handed
            // over while still in its constructor.
            mHTTPStatus = HTTPCode;
            mMnemonic = mnemonic;

            // This runs on every construction, not when thrown. Later property changes are not
            // reflected in it.
            Symphony.Core.DebugView.WriteException(this);
        }

        #endregion Methods

        #region Properties

        public HttpStatusCode HTTPStatus
        {
            get
            {
                return mHTTPStatus;
            }
            set
            {
                mHTTPStatus = value;
            }
        }

        public String Mnemonic
        {
            get
            {
                return mMnemonic;
            }
            set
            {
                mMnemonic = value;
            }
        }

        #endregion Properties

        #region Fields

        /// <summary>
        /// Every constructor overwrites these defaults.
        /// </summary>
        private HttpStatusCode mHTTPStatus = HttpStatusCode.OK;
        private String mMnemonic = "";

        #endregion Fields

    }
}
