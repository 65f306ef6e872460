/*
 * Holds the inputs for adding a part: transaction, contact, policy, quantity, attendance type, and
 * an optional OS number and discount percent. A second class adds flags for zero stock, new stock
 * movement and purchase follow-up, and an optional simplified transfer.
 */
namespace MelveLin.DTO.Models.Televendas
{
    public class ParametrosSelecionaPecaIncluindo
    {
        public string Transacao { get; set; }
        public long Contato { get; set; }
        public int Politica { get; set; }
        public int Quantidade { get; set; }
        public string TipoAtendimento { get; set; }
        public int? NroOs { get; set; }
        public decimal? PerDesconto { get; set; }
        public bool ItemNovoMovEstoque { get; set; }
    }

    public class InseriPecaParametrosAdicionais
    {
        public bool EstoqueZero { get; set; }
        public bool ItemNovoMovEst { get; set; }
        public bool ItemProvidenciaCompra { get; set; }
        public Pecas.RevendaTransfSimplificadaModel TransferenciaSimplificada { get; set; }
    }
}
