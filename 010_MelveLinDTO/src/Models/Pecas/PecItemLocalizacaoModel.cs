/*
 * Extends PecItemRevendaLocalizacoesModel with further item values, where ReservaTecnica defaults
 * to 0 and the remaining fields may stay null.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecItemLocalizacaoModel : PecItemRevendaLocalizacoesModel
    {
        public double ReservaTecnica { get; set; }
        public int? ImportacaoCI { get; set; }
        public string CodigoFCI { get; set; }
        public string CodigoRecebimentoTransferencia { get; set; }
        public double? MargemLucro { get; set; }
        public double? MadFixo { get; set; }

    }
}
