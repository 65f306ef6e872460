using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Model base do model de VEI_BONUS_EDICAO
    /// Deve conter apenas os campos da estrutura da procedure de consulta, anotados com o [Column("Nome Coluna Procedure")]
    /// Referência: https://learn.microsoft.com/en-us/dotnet/framework/data/adonet/data-type-mappings-in-ado-net
    /// </summary>
    public class VeiBonusEdicaoModel : VeiBonusEdicaoBaseModel
    {
    }

    /// <summary>
    /// Keeps both the new values and the original key, so an update can locate the existing row
    /// even when its key fields change.
    /// </summary>
    public class VeiBonusEdicaoUpdateModel : VeiBonusEdicaoModel
    {
        public int OriginalEmpresa { get; set; }

        public int OriginalBonus { get; set; }

        public char OriginalEdicao { get; set; }

        /// <summary>
        /// Both arguments are dereferenced without checks, so a null argument throws
        /// NullReferenceException.
        /// </summary>
        public VeiBonusEdicaoUpdateModel(VeiBonusEdicaoModel registroBase, VeiBonusEdicaoBaseModel registroOriginal)
        {
            // Each Original property comes from registroOriginal and each current field from
            // registroBase.
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.Empresa = registroBase.Empresa;

            this.OriginalBonus = registroOriginal.Bonus;
            this.Bonus = registroBase.Bonus;

            this.OriginalEdicao = registroOriginal.Edicao;
            this.Edicao = registroBase.Edicao;
        }
    }

    /// <summary>
    /// Client input data for updating Veiculo Bonus Edicao registration
    /// </summary>
    public class VeiBonusEdicaoEstruturaUpdateModel
    {
        /// <summary>
        /// New values to apply; IdentificadorRegistro below picks which row they replace.
        /// </summary>
        public VeiBonusEdicaoModel NovosDadosRegistro { get; set; }

        public VeiBonusEdicaoBaseModel IdentificadorRegistro { get; set; }
    }
}
