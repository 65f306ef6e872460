/*
 * A request keyed by Empresa, Revenda and NroOs. Contato is a long while the other ids are int,
 * and PerguntaConfirmaTransferencia is plain text.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class TransfereTerceirosAlocadoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public string PerguntaConfirmaTransferencia { get; set; }
        public long Contato { get; set; }
        public int NroLancamento { get; set; }
        public int Usuario { get; set; }
    }
}
