/*
 * Carries Empresa, Revenda, Contato and Ficha with the values to write, as ints where
 * QualificacaoModel holds several of the same names as strings.
 */
namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class AtualizaQualificacaoModel
    {
        /// <summary>
        /// Only MotivoCompra and AvaliacaoUsado may be null; the other ints read zero when not
        /// sent, as the sample's Usuario = 0 shows.
        /// </summary>
        public int? MotivoCompra { get; set; }
        public int FormaContato { get; set; }
        public int? AvaliacaoUsado { get; set; }
        public long Contato { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int TipoCompra { get; set; }
        public long Ficha { get; set; }
        public int OrigemTrafego { get; set; }
        public int PrincipalUsuario { get; set; }
        public int MarcaClienteAtual { get; set; }
        public int ModeloVeiculoAtual { get; set; }
        public string Comentario { get; set; }
        public string ListaAtributos { get; set; }
        public string ListaTipoPgto { get; set; }
        public int Usuario { get; set; }
    }
}
