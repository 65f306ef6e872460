/*
 * Defines the JSON response shape of an entry-invoice CGI call for Newtonsoft.Json: a status, a
 * message, an error flag, a list of confirmation dialogs and complementary information. Each
 * dialog extends BeltaroDialogConfirmationModel and can carry its own
 * InformacoesComplementaresCgiModel. Extra data can therefore appear both at the top level and
 * inside each dialog.
 */
using MelveLin.ExceptionManager;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Faturamento
{
    public class NfEntradaCgiModel
    {
        [JsonProperty("Status")]
        public int Status { get; set; }
        [JsonProperty("Mensagem")]
        public string Mensagem { get; set; }
        /// <summary>
        /// The list is read and written under the JSON name ListaDlgFrontend, not under the C#
        /// property name.
        /// </summary>
        [JsonProperty("ListaDlgFrontend")]
        public List<DialogConfirmationModelCgi> ListBeltaroDialogConfirmation { get; set; }

        /// <summary>
        /// With no JsonProperty attribute, the JSON key is the property name ErroProcesso.
        /// </summary>
        public bool ErroProcesso { get; set; }

        public InformacoesComplementaresCgiModel InformacoesComplementares { get; set; }

    }

    public class InformacoesComplementaresCgiModel
    {
        /// <summary>
        /// NullValueHandling.Ignore leaves a null list out of written JSON. On reading, the
        /// property stays null when the key is missing.
        /// </summary>
        [JsonProperty("ListaCdsLog", NullValueHandling = NullValueHandling.Ignore)]
        public List<CdsLogCgiModel> ListaCdsLog { get; set; }
        /// <summary>
        /// The JSON key ListaMntItemXML differs from the property name MntItemXML.
        /// </summary>
        [JsonProperty("ListaMntItemXML", NullValueHandling = NullValueHandling.Ignore)]
        public List<MelveLin.DTO.Models.Geral.MntItemXmlModel> MntItemXML { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public MelveLin.DTO.Models.Geral.MntItemEstoqueModel MntItemEstoque { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public RefNotaImportadaModel RefNotaImportada { get; set; }
    }

    public class RefNotaImportadaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Numero { get; set; }
        public string Serie { get; set; }
        public string Transacao { get; set; }
        public int Contador { get; set; }
    }

    /// <summary>
    /// The keys are upper-case column-style names. Newtonsoft matches keys without regard to case
    /// when reading, so different casing still binds.
    /// </summary>
    public class CdsLogCgiModel
    {
        [JsonProperty("ITEM_ESTOQUE_PUB")]
        public string ItemEstoquePub { get; set; }

        [JsonProperty("DES_ITEM_ESTOQUE")]
        public string DesItemEstoque { get; set; }

        [JsonProperty("OCORRENCIA")]
        public string Ocorrencia { get; set; }
    }

    public class DialogConfirmationModelCgi : BeltaroDialogConfirmationModel
    {
        [JsonProperty("StatusCode")]
        public int StatusCode { get; set; }
        /// <summary>
        /// The answer text travels under the key VarResposta.
        /// </summary>
        [JsonProperty("VarResposta")]
        public string Resposta { get; set; }
        [JsonProperty("InformacoesComplementares")]
        public InformacoesComplementaresCgiModel InformacoesComplementares { get; set; }
    }
}
