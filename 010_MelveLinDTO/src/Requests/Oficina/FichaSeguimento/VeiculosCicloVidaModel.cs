/*
 * Carries one vehicle's lifecycle data for a follow-up record: mileage figures, first sale and
 * contact dates, chassis and years, keyed by company and dealer. DtaContato is not nullable, so it
 * holds DateTime.MinValue when unset.
 */
namespace MelveLin.DTO.Requests.Oficina.FichaSeguimento
{
    public class VeiculosCicloVidaModel
    {
        public int? KmAtual { get; set; }
        public int? KmMedia { get; set; }
        public DateTime? DtaPrimeiraVenda { get; set; }
        public DateTime DtaContato { get; set; }
        public long? Contato { get; set; }
        public string Chassi { get; set; }
        public int? CicVidConId { get; set; }
        public int? Empresa { get; set; }
        public int? Revenda { get; set; }
        public int? Kilometragem { get; set; }
        public int? AnoFabricacao { get; set; }
        public int? AnoModelo { get; set; }
    }
}
