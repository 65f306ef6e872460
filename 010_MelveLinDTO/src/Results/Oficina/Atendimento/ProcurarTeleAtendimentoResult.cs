/*
 * Defines MidiaAtracao as a code-and-description pair, and a tele-atendimento search result that
 * extends IdentificadorBaseAtendimentoModel. That result carries one MidiaAtracao code and
 * description plus a list of MidiaAtracao entries.
 */
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Results.Oficina.Atendimento
{
    public class MidiaAtracao
    {
        public int CodigoMidiaAtracao { get; set; }
        public string DescricaoMidiaAtracao { get; set; }
    }

    public class ProcurarTeleAtendimentoResult : IdentificadorBaseAtendimentoModel
    {
        public int Contato { get; set; }
        public int Cliente { get; set; }
        public string NomeCliente { get; set; }
        public int CelularCliente { get; set; }
        /// <summary>
        /// This int shares its name with the MidiaAtracao class. ListaMidiasAtracao still uses the
        /// class as its element type, because a type argument is looked up among types.
        /// </summary>
        public int MidiaAtracao { get; set; }
        public string DescricaoMidiaAtracao { get; set; }
        public string TipoAtendimento { get; set; }
        public int Situacao { get; set; }
        public string DescricaoSituacao { get; set; }
        public int? NroOs { get; set; }

        public List<MidiaAtracao> ListaMidiasAtracao { get; set; }
    }
}
