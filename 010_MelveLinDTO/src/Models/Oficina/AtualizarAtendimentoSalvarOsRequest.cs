/*
 * A request that saves an attendance, keyed by Empresa, Revenda and Contato. It carries optional
 * single-character flags, a PoliticaPreco code and the address of the service location.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class AtualizarAtendimentoSalvarOsRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        /// <summary>
        /// Each flag is a nullable char, so null stays distinct from every character value,
        /// including a space.
        /// </summary>
        public char? PrecisaTesteRodagem { get; set; }
        public char? LavarCarro { get; set; }
        public char? AgendamentoInspecao { get; set; }
        public char? VeiculoRebocado { get; set; }
        public int? PoliticaPreco { get; set; }
        public char? OficDedicadaAtendCampo { get; set; }
        /// <summary>
        /// These are the service-location address parts. NumEndLocPrest and CepEndLocPrest are
        /// numbers, so neither one keeps leading zeros.
        /// </summary>
        public string? TipoLogLocPrestst { get; set; }
        public string? LogLocPrest { get; set; }
        public string? BairroLocPrest { get; set; }
        public string? MunLocPrest { get; set; }
        public string? SiglaUfLocPrest { get; set; }
        public long? NumEndLocPrest { get; set; }
        public int? CepEndLocPrest { get; set; }
        public string? ComplEndLocPrest { get; set; }
    }
}
