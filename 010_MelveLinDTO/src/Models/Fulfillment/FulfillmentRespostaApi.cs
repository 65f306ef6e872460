namespace MelveLin.DTO.Models.Fulfillment
{
    /// <summary>
    /// Answer of one fulfillment invoice import: the HTTP status and its message.
    /// </summary>
    public class FulfillmentRespostaApi
    {
        public int StatusCode { get; set; }

        public string Mensagem { get; set; }

        public FulfillmentRespostaApi()
        {
        }

        public FulfillmentRespostaApi(int statusCode, string mensagem)
        {
            StatusCode = statusCode;
            Mensagem = mensagem;
        }

        /// <summary>
        /// A successful import (200).
        /// </summary>
        public static FulfillmentRespostaApi Ok(string mensagem) => new FulfillmentRespostaApi(200, mensagem);
    }
}
