/*
 * Parameter record extending GmaParametroBaseModel with GRUPO, SUB_GRUPO and CATEGORIA strings,
 * the UTILIZA_EMPENHO char and many settings. Only the first four properties are tied to column
 * names.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.GestaoMateriaisConsumo
{
    public class GmaParametroModel : GmaParametroBaseModel
    {
        [Column("GRUPO")]
        public string Grupo { get; set; }

        [Column("SUB_GRUPO")]
        public string SubGrupo { get; set; }

        [Column("CATEGORIA")]
        public string Categoria { get; set; }

        /// <summary>
        /// A char flag that defaults to '\0' when unset.
        /// </summary>
        [Column("UTILIZA_EMPENHO")]
        public char UtilizaEmpenho { get; set; }

        /// <summary>
        /// Everything below is a string except the decimal ValorizacaoTransf. Flags, day counts and
        /// the mail port therefore arrive as text and must be parsed by whoever reads them.
        /// </summary>
        public string BloquearPedidoSemCondicao { get; set; }
        public string Condicao { get; set; }
        public string DiasConsNotaFiscal { get; set; }
        public string DirAnexoCotacao { get; set; }
        public string DirAnexoSolicitacao { get; set; }
        public string EntradaAlternada { get; set; }
        public string GerarSolicitacaoCompra { get; set; }
        public string HostEmail { get; set; }
        public string IdentificaRetirada { get; set; }
        public string ObrigaDespesa { get; set; }
        public string ObservacaoPedido { get; set; }
        public string Office365Email { get; set; }
        public string OrigemPadraoOsi { get; set; }
        public string PoliticaAlcGestao { get; set; }
        public string PortaEmail { get; set; }
        public string RemetenteEmail { get; set; }
        public string SalvarAnexo { get; set; }
        public string SenhaEmail { get; set; }
        public string SslEmail { get; set; }
        public string TratarPecveicGestao { get; set; }
        public string UsuarioEmail { get; set; }
        public decimal ValorizacaoTransf { get; set; }
    }
}
