/*
 * Describes a branch that can supply a stock item in a simplified transfer, and a derived view
 * that tracks how much of the order is still pending. The derived constructor copies the branch
 * data and takes the ordered and transferred amounts from QuantidadeTransfSimplificada.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class RevendaTransfSimplificadaModel
    {
        public int EmpresaTransf { get; set; }
        public int RevendaTransf { get; set; }
        public string NomeFantasia { get; set; }
        public int Ordem { get; set; }
        public int ItemEstoque { get; set; }
        public double QtdDisponivel { get; set; }
        public double QtdTransferencia { get; set; }
    }

    public class RevendaNovaTransfSimplificadaModel : RevendaTransfSimplificadaModel
    {
        public double QtdTransf { get; set; }
        /// <summary>
        /// Computed on each read and never stored: ordered 10 minus transferred 4 gives 6, and
        /// transferred 12 against 10 gives -2.
        /// </summary>
        public double QtdPendente
        {
            get
            {
                return QtdTransferencia - QtdTransf;
            }
        }

        public bool BloqueiaNovaTransferencia { get; set; }
        public double QtdNovaTransferencia { get; set; }

        public RevendaNovaTransfSimplificadaModel() { }

        public RevendaNovaTransfSimplificadaModel(RevendaTransfSimplificadaModel data, QuantidadeTransfSimplificada qtd, bool bloqueiaNovaTransferencia)
        {
            EmpresaTransf = data.EmpresaTransf;
            RevendaTransf = data.RevendaTransf;
            NomeFantasia = data.NomeFantasia;
            Ordem = data.Ordem;
            ItemEstoque = data.ItemEstoque;
            QtdDisponivel = data.QtdDisponivel;
            QtdTransf = qtd.QtdTransf;
            // The ordered quantity replaces data.QtdTransferencia. Both quantities must be set
            // before the next line reads QtdPendente.
            QtdTransferencia = qtd.QtdPedido;

            // When blocked, the new amount starts at the pending 6; otherwise it starts at the
            // full ordered 10.
            QtdNovaTransferencia = bloqueiaNovaTransferencia ? QtdPendente : QtdTransferencia;
            BloqueiaNovaTransferencia = bloqueiaNovaTransferencia;
        }
    }
}
