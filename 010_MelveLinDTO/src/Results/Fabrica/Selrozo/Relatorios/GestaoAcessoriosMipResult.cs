/*
 * Decimal figures of one calculation. The first four share their names and decimal type with
 * properties of GestaoAcessoriosResult.
 */
namespace MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios
{
    public class GestaoAcessoriosMipResult
    {
        public decimal TaxaInstalacao { get; set; }
        public decimal TaxaRevisada { get; set; }
        public decimal DemandaPrevista { get; set; }
        public decimal Mip { get; set; }
        public decimal DemandaSeisMesesPecas { get; set; }
    }
}
