/*
 * A request made of Empresa and Revenda, and the row returned for one receiving operation.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class SelregistroOperacaoRecebimentoVeiculo
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }

    public class ResultSelregistroOperacaoRecebimentoVeiculo
    {

        public string Transacao { get; set; } // OperacoesRec.transacao
        public string DesTransacao { get; set; } // OperacoesRec.desTransacao
        public string Uf { get; set; } // OperacoesRec.uf
        /// <summary>
        /// CodigoCfo is an int? here, while other models carry the same code as a string.
        /// Tributacao is a non-nullable int, so it reads 0 when unset.
        /// </summary>
        public int? CodigoCfo { get; set; } // OperacoesRec.codfiscal
        public string DescricaoCfo { get; set; } // OperacoesRec.desCodfiscal
        public int Tributacao { get; set; } // OperacoesRec.tributacao
        public char SubtipoTransacao { get; set; }
        public string TipoTransacao { get; set; }
    }
}
