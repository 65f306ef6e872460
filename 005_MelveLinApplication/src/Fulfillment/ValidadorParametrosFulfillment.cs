/*
 * Checks that a parts parameter model carries every setting the fulfillment imports need, but only
 * when UtilizaFulfillment is S; any other value returns without checking. The checks run in a
 * fixed order and the first missing value throws, so one call reports at most one problem.
 * Object-typed fields are rejected only when null, while the transaction-type strings are also
 * rejected when empty or whitespace. The client e-mail is optional but must be well formed when
 * present.
 */
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Utils.CNPComponentes;
using System.Net;

namespace MelveLin.Application.Fulfillment
{
    public static class ValidadorParametrosFulfillment
    {
        public static void VerificarParametrosFulfill(PecParametroModel parametros)
        {
            if (parametros.UtilizaFulfillment != "S")
            {
                return;
            }

            // A field whose value type is boxed here is never null, so a zero value passes this
            // check.
            ValidarParametroFulfill(parametros.TipoContatoFulfill, "[Erro FULFIL0013] Campo 'Tipo de Contato Fulfillment' é obrigatório.", HttpStatusCode.InternalServerError);
            ValidarParametroFulfill(parametros.SubTipoContatoFulfill, "[Erro FULFIL0014] Campo 'Sub Tipo de Contato Fulfillment' é obrigatório.", HttpStatusCode.InternalServerError);
            ValidarParametroFulfill(parametros.FormaContatoFulfill, "[Erro FULFIL0003] Campo 'Forma de Contato Fulfillment' é obrigatório.", HttpStatusCode.InternalServerError);
            ValidarParametroFulfill(parametros.OrigemTrafegoFulfill, "[Erro FULFIL0004] Campo 'Origem de Tráfego Fulfillment' é obrigatório.", HttpStatusCode.InternalServerError);
            ValidarParametroFulfill(parametros.VendedorFulfill, "[Erro FULFIL0005] Campo 'Vendedor Fulfillment' é obrigatório.", HttpStatusCode.InternalServerError);
            ValidarParametroFulfill(parametros.CodFiscalOperFilfull, "[Erro FULFIL0010] Campo 'Código Fiscal de Operação Fulfillment' é obrigatório.", HttpStatusCode.InternalServerError);
            ValidarParametroFulfill(parametros.TributaFulfill, "[Erro FULFIL0011] Campo 'Tributação Fulfillment' é obrigatório.", HttpStatusCode.InternalServerError);
            ValidarParametroFulfill(parametros.CondicaoPgtoFulfill, "[Erro FULFIL0012] Campo 'Condição de Pagamento Fulfillment' é obrigatório.", HttpStatusCode.InternalServerError);
            // These two tax-category checks reuse the FULFIL0009 text of the Dev transaction type
            // and report 412; the other required-field checks report 500.
            ValidarParametroFulfill(parametros.CatComInscEstadualFulfill, "[Erro FULFIL0009] Campo 'Tipo de Transação Dev Fulfillment' é obrigatório.", HttpStatusCode.PreconditionFailed);
            ValidarParametroFulfill(parametros.CatSemInscEstadualFulfill, "[Erro FULFIL0009] Campo 'Tipo de Transação Dev Fulfillment' é obrigatório.", HttpStatusCode.PreconditionFailed);

            ValidarParametroFulfillString(parametros.TipoTransacaoRemfulfill, "[Erro FULFIL0006] Campo 'Tipo de Transação Rem Fulfillment' é obrigatório.", HttpStatusCode.InternalServerError);
            ValidarParametroFulfillString(parametros.TipoTransacaoRetfulfill, "[Erro FULFIL0007] Campo 'Tipo de Transação Ret Fulfillment' é obrigatório.", HttpStatusCode.InternalServerError);
            ValidarParametroFulfillString(parametros.TipoTransacaoNffulfill, "[Erro FULFIL0008] Campo 'Tipo de Transação NF Fulfillment' é obrigatório.", HttpStatusCode.InternalServerError);
            ValidarParametroFulfillString(parametros.TipoTransacaoDevfulfill, "[Erro FULFIL0009] Campo 'Tipo de Transação Dev Fulfillment' é obrigatório.", HttpStatusCode.InternalServerError);

            // A null or empty e-mail skips validation; a non-empty value rejected by
            // CNPUtils.ValidaEnderecoEmail throws with 412.
            if (!string.IsNullOrEmpty(parametros.EmailClienteFulfill) && !CNPUtils.ValidaEnderecoEmail(parametros.EmailClienteFulfill))
            {
                throw new BeltaroException("[Erro FULFIL0023] E-mail para Cadastro Cliente de Cliente Fulfillment não está em formato válido.", null, (int)HttpStatusCode.PreconditionFailed);
            }
        }

        /// <summary>
        /// Only null fails here; an empty string or a zero passed as object is accepted.
        /// </summary>
        private static void ValidarParametroFulfill(object parametro, string mensagem, HttpStatusCode codigoErro)
        {
            if (parametro == null)
            {
                throw new BeltaroException(mensagem, null, (int)codigoErro);
            }
        }

        /// <summary>
        /// Used for the transaction-type codes, where text that is only whitespace counts as
        /// missing.
        /// </summary>
        private static void ValidarParametroFulfillString(string parametro, string mensagem, HttpStatusCode codigoErro)
        {
            if (string.IsNullOrWhiteSpace(parametro))
            {
                throw new BeltaroException(mensagem, null, (int)codigoErro);
            }
        }
    }
}
