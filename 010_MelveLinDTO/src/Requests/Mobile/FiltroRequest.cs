/*
 * Filters a stock search: model year and price each come as an int min and max pair, and plate
 * endings, statuses, availabilities and branches come as lists.
 */
namespace MelveLin.DTO.Requests.Mobile
{
    public class FiltroRequest
    {
        public string NovoUsado { get; set; }
        public int CodigoOrdenacao { get; set; }
        public string CodigoFamilia { get; set; }
        public string CodigoBandeira { get; set; }
        /// <summary>
        /// An omitted bound arrives as 0, the int default, so a zero bound cannot be told apart
        /// from a missing one.
        /// </summary>
        public int AnoMinModelo { get; set; }
        public int AnoMaxModelo { get; set; }
        public int Quilometragem { get; set; }
        public List<string> FinalPlaca { get; set; }
        public int FaixaPrecoMin { get; set; }
        public int FaixaPrecoMax { get; set; }
        public string Modelo { get; set; }
        public string CodigoCombustivel { get; set; }
        public List<string> CodigosSituacoes { get; set; }
        public List<int> CodigosDisponibilidades { get; set; }
        public List<string> Filiais { get; set; }
    }
}
