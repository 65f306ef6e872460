using MelveLin.DTO.Models.Veiculo;

namespace MelveLin.DTO.Enumerations
{
    /// <summary>
    /// Update payload whose key may change: the Original* keys locate the stored row, the other
    /// fields carry the new values.
    /// </summary>
    public class VeiBonusPacoteUpdateModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalBonus { get; set; }
        public string OriginalPacote { get; set; }

        public int Empresa { get; set; }
        public int Bonus { get; set; }
        public string Pacote { get; set; }

        public VeiBonusPacoteUpdateModel(VeiBonusPacoteModel registroBase, VeiBonusPacoteBaseModel registroOriginal)
        {
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.OriginalBonus = registroOriginal.Bonus;
            this.OriginalPacote = registroOriginal.Pacote;

            this.Empresa = registroBase.Empresa;
            this.Bonus = registroBase.Bonus;
            this.Pacote = registroBase.Pacote;
        }
    }
}
