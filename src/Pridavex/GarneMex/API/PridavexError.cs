/*
 * Describes a failure with a message, status, error code, optional numeric detail, key/value
 * arguments, a wrapped exception and a nested inner error, all set only during construction and
 * read through properties. Most constructors chain into the six-argument one, which takes a detail
 * of zero and null arguments or inner error where the caller gives none. The exception-only
 * constructor instead sets just the fields it needs. ToString builds a single line, adding each
 * part only when it holds a value and recursing into the inner error, so a whole chain of errors
 * reads as one string.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Pridavex.GarneMex.API
{
    public sealed class PridavexError
    {
        // Member Variables
        private string _message;
        private StatusCode _status;
        private ErrorCode _errorCode;
        private uint _errorDetail;
        private KeyValuePair<string, string>[] _arguments;
        private Exception _exception;
        private PridavexError _innerError;

        // Constructors
        internal PridavexError(string message, StatusCode status, ErrorCode errorCode) : this(message, status, errorCode, 0, null, null) {}
        /// <summary>
        /// The six-argument constructor has no exception parameter, so this chains to the
        /// three-argument form, which leaves detail at 0 and arguments and inner error null, and
        /// then adds the exception.
        /// </summary>
        internal PridavexError(string message, StatusCode status, ErrorCode errorCode, Exception exception) : this(message, status, errorCode) {
            this.SetException(exception);
        }
        internal PridavexError(string message, StatusCode status, ErrorCode errorCode, PridavexError innerError) : this(message, status, errorCode, 0, null, innerError) {}
        internal PridavexError(string message, StatusCode status) : this(message, status, ErrorCode.Undefined, 0, null, null) {}
        /// <summary>
        /// An error known only by its status; the status name is the message.
        /// </summary>
        internal PridavexError(StatusCode status) : this(status.ToString(), status) {}
        
        internal PridavexError(string message, StatusCode status, ErrorCode errorCode, uint errorDetail, KeyValuePair<string, string>[] arguments, PridavexError innerError) {            
            if(string.IsNullOrEmpty(StringTable.Get(-1558472450))) {
                throw new ArgumentNullException(StringTable.Get(-1558472450));
            }            
            // Exception is not set here and stays null; only the constructors that take an
            // Exception fill it.
            this.SetMessage(message);
            this.SetStatus(status);
            this.SetErrorCode(errorCode);
            this.SetErrorDetail(errorDetail);
            this.SetArguments(arguments);
            this.SetInnerError(innerError);
        }

        /// <summary>
        /// Wraps an exception that has no domain error: the status is Undefined, so ToString prints
        /// no status part, and the code is ClientInternalError. ErrorDetail stays 0 and Arguments
        /// and InnerError stay null.
        /// </summary>
        internal PridavexError(Exception exception) {
            if(exception == null) {
                throw new ArgumentNullException(StringTable.Get(-1558478296));
            }
            this.SetMessage(StringTable.Get(-1558455056));
            this.SetStatus(StatusCode.Undefined);
            this.SetErrorCode(ErrorCode.ClientInternalError);
            this.SetException(exception);
        }

        // Public Properties
        public string Message => this._message;
        private void SetMessage(string message)
        {
            this._message = message;
        }

        public StatusCode Status => this._status;
        private void SetStatus(StatusCode status)
        {
            this._status = status;
        }

        public ErrorCode ErrorCode => this._errorCode;
        private void SetErrorCode(ErrorCode errorCode)
        {
            this._errorCode = errorCode;
        }

        public uint ErrorDetail => this._errorDetail;
        private void SetErrorDetail(uint errorDetail)
        {
            this._errorDetail = errorDetail;
        }

        public KeyValuePair<string, string>[] Arguments => this._arguments;
        private void SetArguments(KeyValuePair<string, string>[] arguments)
        {
            this._arguments = arguments;
        }

        public Exception Exception => this._exception;
        private void SetException(Exception exception)
        {
            this._exception = exception;
        }

        public PridavexError InnerError => this._innerError;
        private void SetInnerError(PridavexError innerError)
        {
            this._innerError = innerError;
        }

        /// <summary>
        /// Error codes whose detail ToString casts to UserUpdateDetailsMask instead of printing
        /// only the bare number.
        /// </summary>
        private bool IsUserDetailsError()
        {
            return this.ErrorCode == ErrorCode.UserInvalidArguments ||
                   this.ErrorCode == ErrorCode.UserInvalidDevice ||
                   this.ErrorCode == ErrorCode.UserInvalidLoginDueToBadLanguage ||
                   this.ErrorCode == ErrorCode.UserNotFound;
        }

        private bool IsSocialProviderError()
        {
            return this.ErrorCode == ErrorCode.SocialProviderDisconnected;
        }

        public override string ToString()
        {
            var buffer = new StringBuilder();
            buffer.Append('"').Append(this.Message).Append('"');
            // Undefined status and code are left out, so an error built from only a message and
            // status prints the quoted message followed by the status part alone.
            if(this.Status != StatusCode.Undefined) {
                buffer.Append(StringTable.Get(-1558454931)).Append(this.Status.ToString());
            }
            if(this.ErrorCode != ErrorCode.Undefined) {
                buffer.Append(StringTable.Get(-1558454918)).Append(this.ErrorCode.ToString());
                // A detail of 0 adds nothing. For user-details codes and
                // SocialProviderDisconnected, the detail is cast through int to the matching mask
                // enum and its enum text is printed, followed by a table string, the raw number
                // and ')'. Any other code prints ':' and the number, so a detail of 7 gives ":7".
                if(this.ErrorDetail != 0) {
                    if(this.IsUserDetailsError()) {
                        buffer.Append(':').Append(((UserUpdateDetailsMask)(int)this.ErrorDetail).ToString()).Append(StringTable.Get(-1558467818));
                        buffer.Append(this.ErrorDetail);
                        buffer.Append(')');
                    }
                    else if(this.IsSocialProviderError()) {
                        buffer.Append(':').Append(((SocialProviderErrorDetailsMask)(int)this.ErrorDetail).ToString()).Append(StringTable.Get(-1558467818));
                        buffer.Append(this.ErrorDetail);
                        buffer.Append(')');
                    }
                    else {
                        buffer.Append(':').Append(this.ErrorDetail);
                    }
                }
            }
            // Shows the exception's runtime type name and its message, with the message closed by
            // a quote.
            if(this.Exception != null) {
                buffer.Append(StringTable.Get(-1558454953)).Append(this.Exception.GetType().Name).Append(StringTable.Get(-1558454877)).Append(this.Exception.Message).Append('"');
            }
            // The recursive call prints every further level of the inner chain, each adding its
            // own parts in the same order.
            if(this.InnerError != null) {
                buffer.Append(StringTable.Get(-1558454871)).Append(this.InnerError.ToString());
            }
            // A null or empty argument array adds nothing, not even the leading label string.
            if(this.Arguments != null && this.Arguments.Length > 0) {
                buffer.Append(StringTable.Get(-1558454855));
                // count only tells whether a separator is needed, so separators go between pairs
                // and never before the first. With two arguments the output is the first quoted
                // pair, a separator, then the second quoted pair.
                var count = 0;
                foreach (var arg in this.Arguments) {
                    if(count > 0) {
                        buffer.Append(StringTable.Get(-1558475258));
                    }
                    count++;
                    buffer.Append('"').Append(arg.Key).Append(StringTable.Get(-1558454891)).Append(arg.Value).Append('"');
                }
            }
            return buffer.ToString();
        }
    }
}
