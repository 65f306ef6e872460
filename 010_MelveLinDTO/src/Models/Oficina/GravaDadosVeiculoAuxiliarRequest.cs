/*
 * Holds seven values and three bool flags, all unvalidated. The flags are plain settable
 * properties, not computed from the strings, so the sender must set them.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class GravaDadosVeiculoAuxiliarRequest
    {        
        public int Empresa { get; set; }

        public int EmpresaModeloVeiculo { get; set; }

        public string ModeloServico { get; set; }

        public string Familia { get; set; }

        public string FamiliaAux { get; set; }

        public string Formula { get; set; }

        public string ModeloVeiculo { get; set; }

        public bool ExisteModeloServico { get; set; }

        public bool ExisteFamilia { get; set; }

        public bool ExisteFormula { get; set; }
    }
}
