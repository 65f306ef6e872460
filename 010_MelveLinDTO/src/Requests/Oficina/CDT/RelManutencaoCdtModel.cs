/*
 * Describes one maintenance report row: service descriptors and start and end dates as nullable
 * strings, sequence and three hour measures as non-nullable numbers, and quantity and balance as
 * nullable decimals.
 */
namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class RelManutencaoCdtModel
    {
        public string? ModeloServico { get; set; }
        public string? MaoDeObra { get; set; }
        public string? DetalhamentoEngenharia { get; set; }    
        public string? AdicionalServico { get; set; }
        public string? TipoServico { get; set; }
        public string? DesTipoServico { get; set; }
        public string? DtaInicio { get; set; }
        public string? DtaEncerramento { get; set; }
        public int? NroOs { get; set; }
        public int Sequencia { get; set; }
        public decimal HoraReal {  get; set; }
        public decimal HoraRealProdutivo { get; set; }
        public decimal UnidadeTempo { get; set; }
        public decimal? Quantidade { get; set; }
        public decimal? Saldo { get; set; }
        /// <summary>
        /// Unlike the other strings, NomeMecanico is not marked nullable, yet it has no initializer
        /// and is null until assigned.
        /// </summary>
        public string NomeMecanico { get; set; }

    }
}
