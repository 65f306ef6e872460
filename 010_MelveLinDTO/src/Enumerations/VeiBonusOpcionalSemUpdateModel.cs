/*
 * Turns a new VeiBonusOpcionalSem record and the key of the stored row into one payload holding
 * both sets of four fields.
 */
using MelveLin.DTO.Models.Veiculo;

namespace MelveLin.DTO.Enumerations
{
    /// <summary>
    /// Update payload whose key may change: the Original* keys locate the stored row, the other
    /// fields carry the new values.
    /// </summary>
    public class VeiBonusOpcionalSemUpdateModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalBonus { get; set; }
        public string OriginalModelo { get; set; }
        public int OriginalOpcional { get; set; }

        public int Empresa { get; set; }
        public int Bonus { get; set; }
        public string Modelo { get; set; }
        public int Opcional { get; set; }

        public VeiBonusOpcionalSemUpdateModel(VeiBonusOpcionalSemModel registroBase, VeiBonusOpcionalSemBaseModel registroOriginal)
        {
            // The four Original* fields come from registroOriginal, and the constructor reads both
            // arguments with no null test.
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.OriginalBonus = registroOriginal.Bonus;
            this.OriginalModelo = registroOriginal.Modelo;
            this.OriginalOpcional = registroOriginal.Opcional;

            // The new values come from registroBase. When they match the Original* ones, the key
            // is unchanged.
            this.Empresa = registroBase.Empresa;
            this.Bonus = registroBase.Bonus;
            this.Modelo = registroBase.Modelo;
            this.Opcional = registroBase.Opcional;
        }
    }
}
