/*
 * Maps rows identified by Empresa, Veiculo and Tipo to named columns through ColumnAttribute. The
 * base model holds only those three; the full model adds three optional NF_ADICIONAL columns.
 * VeiVeiculoNfAdicionalEstruturaUpdateModel pairs new data with an existing identifier, matching
 * the update model's constructor parameters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiVeiculoNfAdicionalBaseModel
    {
        [Required]
        [Column("EMPRESA")]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [MaxLength(20)]
        [Column("VEICULO")]
        public string Veiculo { get; set; }

        [Required]
        [Column("TIPO")]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int Tipo { get; set; }
    }

    public class VeiVeiculoNfAdicionalModel : VeiVeiculoNfAdicionalBaseModel
    {
        [Column("EMPRESA_NF_ADICIONAL")]
        public int? EmpresaNfAdicional { get; set; }

        [Column("REVENDA_NF_ADICIONAL")]
        public int? RevendaNfAdicional { get; set; }

        [Column("CONTATO_NF_ADICIONAL")]
        public long? ContatoNfAdicional { get; set; }
    }

    public class VeiVeiculoNfAdicionalUpdateModel : VeiVeiculoNfAdicionalModel
    {
        /// <summary>
        /// Original* keep the prior identifier apart from the new Empresa, Veiculo and Tipo, so
        /// both are available together.
        /// </summary>
        public int OriginalEmpresa { get; set; }
        public string OriginalVeiculo { get; set; }
        public int OriginalTipo { get; set; }

        /// <summary>
        /// Identifier values come from registroOriginal into Original*, everything else from
        /// registroBase: original (1, "ABC", 2) with base (1, "ABC", 3) gives OriginalTipo 2 and
        /// Tipo 3. A null argument throws NullReferenceException.
        /// </summary>
        public VeiVeiculoNfAdicionalUpdateModel(VeiVeiculoNfAdicionalModel registroBase, VeiVeiculoNfAdicionalBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;
            OriginalVeiculo = registroOriginal.Veiculo;
            Veiculo = registroBase.Veiculo;
            OriginalTipo = registroOriginal.Tipo;
            Tipo = registroBase.Tipo;
            EmpresaNfAdicional = registroBase.EmpresaNfAdicional;
            RevendaNfAdicional = registroBase.RevendaNfAdicional;
            ContatoNfAdicional = registroBase.ContatoNfAdicional;
        }
    } // VeiVeiculoNfAdicionalUpdateModel

    public class VeiVeiculoNfAdicionalEstruturaUpdateModel
    {
        public VeiVeiculoNfAdicionalModel NovosDadosRegistro { get; set; }
        public VeiVeiculoNfAdicionalBaseModel IdentificadorRegistro { get; set; }
    }
}
