/*
 * Plain data holder for one optional item on a vehicle proposal: price fields, link fields for
 * other sources, and the Empresa, Revenda and Proposta numbers it belongs to; it has no behaviour
 * of its own.
 */
namespace MelveLin.DTO.Interfaces.Veiculos
{
    public class VeiPropostaVeiculosOpcionaisModel
    {
        /// <summary>
        /// //CNP_OPCIONAL_SQ_1
        /// </summary>
        public int Opcional { get; set; }
        /// <summary>
        /// null! only silences nullable warnings: DesOpcional, and Modelo below, stay null until a
        /// caller sets them.
        /// </summary>
        public string DesOpcional { get; set; } = null!;
        public int? OpcionalWebUsados { get; set; }
        public string? Torre { get; set; }
        public long? IdIcarros { get; set; }
        public int Empresa { get; set; }
        public string Modelo { get; set; } = null!;
        public decimal? ValOpcional { get; set; }
        public string? OpcionalPub { get; set; }
        public decimal? ValWeb { get; set; }
        public decimal? PrecoIndexado { get; set; }
        public int? OpcionalUsado { get; set; }
        public int? OpcionalNovo { get; set; }
        public int? OpcionalFvaVw { get; set; }
        public string? Edicao { get; set; }
        public int AnoModelo { get; set; }
        public int Revenda { get; set; }
        public int Proposta { get; set; }
    }
}
