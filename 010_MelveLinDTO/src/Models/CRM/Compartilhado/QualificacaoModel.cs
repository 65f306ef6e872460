/*
 * Holds the current values and, beside them, a list of allowed choices for each, so one response
 * carries both the choice and its options.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class QualificacaoModel
    {
        /// <summary>
        /// Only these two ints are nullable; FormaContato and OrigemTrafego read zero when unset.
        /// </summary>
        public int? MarcaClienteAtual { get; set; }
        public int? ModeloVeiculoAtual { get; set; }
        public int FormaContato { get; set; }
        public int OrigemTrafego { get; set; }
        /// <summary>
        /// These four hold strings, though AtualizaQualificacaoModel sends the same names as ints,
        /// so a value must be converted when moving between the two.
        /// </summary>
        public string TipoCompra { get; set; }
        public string PrincipalUsuario { get; set; }
        public string AvaliacaoUsado { get; set; }
        public string MotivoCompra { get; set; }
        public string ListaAtributos { get; set; }
        public string ListaTipoPgto { get; set; }
        public string Comentario { get; set; }
        /// <summary>
        /// Each list is null until assigned, and its item type comes from the CRM, Geral or
        /// Fabrica.Selrozo models.
        /// </summary>
        public List<CacFormaContatoModel> ListFormaContato { get; set; }
        public List<CacOrigemTrafegoModel> ListOrigemTrafego { get; set; }
        public List<TipoCompraModel> ListTipoCompra { get; set; }
        public List<PrincipalUsuarioModel> ListPrincipalUsuario { get; set; }
        public List<ToyAutomakerMarcasModel> ListMarcaClienteAtual { get; set; }
        public List<AvaliacaoUsadoModel> ListAvaliacaoUsado { get; set; }
        public List<GerMotivoModel> ListMotivoCompra { get; set; }
        public List<ToyAutomakerModelosModel> ListModeloVeiculoAtual { get; set; }
    }
}
