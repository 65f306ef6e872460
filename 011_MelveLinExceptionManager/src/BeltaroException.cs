/*
 * An exception that carries an HTTP status (500 unless one is given), a user message, a detailed
 * message, a short stack-trace text, an optional SQL text and an optional attached object. The
 * shorter constructors take a new StackTrace(true) at the throw site. They chain into one of three
 * full constructors, which fill the readonly fields. GetStatusCode and GetErrorObject give the
 * response status and body. GetErrorMessage returns the stored texts as a list. The static
 * MensagemResumida turns database error codes found in a message into short Portuguese user texts.
 */
using Newtonsoft.Json;
using System.Diagnostics;


namespace MelveLin.ExceptionManager
{
    public partial class BeltaroException : Exception
    {
        /// <summary>
        /// Set only when a non-null object is passed in. It is the response body for 208/209 when
        /// it is a dialog model, and for 423/206 when it is any object. GetErrorMessage serializes
        /// it only when sqlQuery is non-empty.
        /// </summary>
        private readonly object ObjectParams;
        private readonly string errorMessage = "";
        private readonly string detailedErrorMessage = "";
        private readonly string traceMessage = "";
        private readonly string sqlQuery = "";
        /// <summary>
        /// Stays 500 whenever a constructor receives a null errorCode.
        /// </summary>
        private readonly int errorCode = 500;


        /// <summary>
        /// Message and status code only (500 when null); the trace is taken where the exception is
        /// made.
        /// </summary>
        public BeltaroException(string message, int? statusCode = null) : this(message, new StackTrace(true), statusCode)
        {
        }

        /// <summary>
        /// Keeps e as the InnerException; the status stays 500.
        /// </summary>
        public BeltaroException(Exception e, string message, string detailedMessage) : this(e, message, detailedMessage, new StackTrace(true))
        {
        }

        /// <summary>
        /// Message and detailed message (the message itself when empty); status 500.
        /// </summary>
        public BeltaroException(string message, string detailedMessage) : this(message, string.IsNullOrEmpty(detailedMessage) ? message : detailedMessage, new StackTrace(true))
        {
        }

        /// <summary>
        /// Here the detailed message is the message itself.
        /// </summary>
        public BeltaroException(string message, StackTrace stack, int? errorCode = null, string sqlQuery = "", object? parametros = null) : base(message)
        {

            errorMessage = message;
            detailedErrorMessage = message;
            // Only frames 0 to 3 that have line numbers make it into this text (see
            // StackTraceList).
            traceMessage = StackTraceList(stack);
            if (errorCode != null)
            {

                this.errorCode = (int)errorCode;

            }
            this.sqlQuery = sqlQuery;
            if (parametros != null)
            {

                ObjectParams = parametros;
            }



        }

        public BeltaroException(string message, string detailedMessage, StackTrace stack, int? errorCode = null, string sqlQuery = "", object? parametros = null) : base(message)
        {
            errorMessage = message;
            detailedErrorMessage = detailedMessage;
            traceMessage = StackTraceList(stack);
            if (errorCode != null)
            {

                this.errorCode = (int)errorCode;

            }
            this.sqlQuery = sqlQuery;
            if (parametros != null)
            {

                ObjectParams = parametros;
            }
        }

        /// <summary>
        /// Same as the previous constructor, but it also passes e to the base class as
        /// InnerException.
        /// </summary>
        public BeltaroException(Exception e, string message, string detailedMessage, StackTrace stack, int? errorCode = null, string sqlQuery = "", object? parametros = null) : base(message, e)
        {



            errorMessage = message;
            detailedErrorMessage = detailedMessage;
            traceMessage = StackTraceList(stack);
            if (errorCode != null)
            {

                this.errorCode = (int)errorCode;

            }
            this.sqlQuery = sqlQuery;
            if (parametros != null)
            {

                ObjectParams = parametros;
            }



        }

        /// <summary>
        /// source is the object sent back with the error (as parametros): the dialog model for
        /// 208/209, the data for 423/206.
        /// </summary>
        public BeltaroException(string message, StackTrace stack, object source, int? statusCode = null) : this(message, stack, statusCode, "", source)
        {
        }

        public BeltaroException(string message, int? statusCode, object source) : this(message, new StackTrace(true), statusCode, "", source)
        {
        }

        public BeltaroException(string message, string detailedMessage, int? statusCode, object source) : this(message, detailedMessage, new StackTrace(true), statusCode, "", source)
        {
        }

        /// <summary>
        /// Message, detail and the request data sent back with the error (as parametros).
        /// </summary>
        public BeltaroException(string message, string detailedMessage, object parametrosRequest) : this(message, detailedMessage, new StackTrace(true), null, "", parametrosRequest)
        {
        }

        /// <summary>
        /// Message and HTTP status code; the detailed message is the message itself.
        /// </summary>
        public BeltaroException(string message, int httpCode) : this(message, new StackTrace(true), errorCode: httpCode)
        {
        }

        /// <summary>
        /// Message, detail (the message when null) and HTTP status code; with a dialog the body of a
        /// 208/209 is that dialog (see GetErrorObject).
        /// </summary>
        public BeltaroException(string message, string detailedMessage, int httpCode, BeltaroDialogConfirmationModel dialog = null) : this(message, detailedMessage ?? message, new StackTrace(true), httpCode, "", dialog)
        {
        }

        /// <summary>
        /// Confirmation dialog (status 209): the body is the dialog and the message its title.
        /// </summary>
        public BeltaroException(BeltaroDialogConfirmationModel dialog) : this(dialog.Titulo ?? dialog.TextoDeConfirmacao, dialog.TextoDeConfirmacao, new StackTrace(true), 209, "", dialog)
        {
        }

        /// <summary>
        /// Extra data the thrower attaches to the exception (null when there is none).
        /// </summary>
        public object? ExceptionInnerData { get; set; }

        /// <summary>
        /// The list order is fixed: detail, message, trace. The SQL text and then the serialized
        /// object are added only when sqlQuery is non-empty. For example, with sqlQuery "" and an
        /// attached object, the list still has three entries.
        /// </summary>
        public List<string> GetErrorMessage()
        {
            List<string> returnObject = new List<string>();
            returnObject.Add(detailedErrorMessage);
            returnObject.Add(errorMessage);
            returnObject.Add(traceMessage);
            if (!string.IsNullOrEmpty(sqlQuery))
            {
                returnObject.Add(sqlQuery);
                if (ObjectParams != null)
                {
                    returnObject.Add(JsonConvert.SerializeObject(ObjectParams));
                }
            }

            return returnObject;
        }

        /// <summary>
        /// The checks run in order and the first match wins. For example, 209 with a
        /// List&lt;BeltaroDialogConfirmationModel&gt; returns the list. 209 with any other object
        /// falls through to the bare message, because 209 lies in 200–210. 423 with no object ends
        /// at the message/detail object.
        /// </summary>
        public Object GetErrorObject()
        {

            //tratar retornos de erros de status 200 para 210 e 412
            if (errorCode == 208 || errorCode == 209)
            {
                if (ObjectParams != null)
                {
                    // Exact type comparison, so a subclass of the model or a different collection
                    // type does not match here.
                    if (ObjectParams.GetType() == typeof(BeltaroDialogConfirmationModel) || ObjectParams.GetType() == typeof(List<BeltaroDialogConfirmationModel>))
                    {
                        return ObjectParams;
                    }

                }
            }

            if (errorCode == 423 || errorCode == 206)
            {
                if (ObjectParams != null)
                {
                    return ObjectParams;
                }
            }

            // For these codes the body is just the message string, e.g. 412 from
            // BeltaroParametrosRequestInvalidos.
            if ((errorCode >= 200 && errorCode <= 210) || errorCode == 412)
            {
                return errorMessage;
            }


            return new
            {
                mensagem = errorMessage,
                detalhe = detailedErrorMessage
            };
        }

        public int GetStatusCode()
        {
            return errorCode;
        }

        /// <summary>
        /// Walks frames from primeiroPasso up to index 3 and skips frames with no line number,
        /// which GetFileLineNumber reports as 0. A null trace, or a primeiroPasso of 4 or more,
        /// gives an empty string.
        /// </summary>
        public static string StackTraceList(StackTrace st, int primeiroPasso = 0)
        {

            string retorno = "";

            if (st != null)
            {


                for (int i = primeiroPasso; i < st.FrameCount && i < 4; i++)
                {
                    StackFrame sf = st.GetFrame(i);
                    if (sf.GetFileLineNumber() > 0)
                    {
                        retorno += ($"Passo {i} - Método: {sf.GetMethod()} - Linha: {sf.GetFileName()}:{sf.GetFileLineNumber()}\n");
                    }

                }
            }

            return retorno;
        }

        /// <summary>
        /// mensagem must not be null, since Contains is called on it. The ORA- codes are checked
        /// first, then the Number: codes, which map to the same three texts. Any other message
        /// gives the generic text.
        /// </summary>
        public static string MensagemResumida(string mensagem)
        {

            if (mensagem.Contains("ORA-02292"))
            {
                return "Registro está sendo utilizado, não é possível realizar a ação";

            }
            if (mensagem.Contains("ORA-00001"))
            {
                return "Item já registrado";

            }
            if (mensagem.Contains("ORA-12899"))
            {
                return "Valor do campo muito extenso";

            }

            if (mensagem.Contains("Number:547"))
            {
                return "Registro está sendo utilizado, não é possível realizar a ação";

            }
            if (mensagem.Contains("Number:2627"))
            {
                return "Item já registrado";

            }
            if (mensagem.Contains("Number:8152"))
            {
                return "Valor do campo muito extenso";

            }

            return "Ocorreu um erro!";
        }
    }
}
