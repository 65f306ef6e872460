/*
 * Rows pairing a service labour code with a mechanic. Wrappers carry either a batch to save, or
 * the services plus the mechanics available to assign.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class MecanicoServicoOrdemServicoSimovaModel
    {
        public int Servico { get; set; }
        public string MaoDeObra { get; set; }
        public string DescricaoMaoDeObra { get; set; }
        /// <summary>
        /// Nullable, so a service row can be carried without a mechanic.
        /// </summary>
        public int? Mecanico { get; set; }
        public string NomeMecanico { get; set; }
        public bool Principal { get; set; }
    }

    public class SalvaMecanicoServicoOrdemServicoSimovaModel
    {
        public MecanicoServicoOrdemServicoSimovaModel[] MecanicoServico { get; set; }
    }


    /// <summary>
    /// Combines the current service rows with the list of mechanics that can still be picked, so
    /// one response fills both sides.
    /// </summary>
    public class MecanicoServicoOrdemServicoCdsSimovaModel
    {
        public MecanicoServicoOrdemServicoSimovaModel[] Servico { get; set; }
        public MelveLin.DTO.Models.Oficina.OfiMecanicoModel[] MecanicoDisponivel { get; set; }
    }

    public class LancamentoMecanicoServicoOrdemServicoSimovaModel
    {
        public int NroLancamento { get; set; }
        public int Mecanico { get; set; }
    }
}
