namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Update payload whose key may change: the Original* keys locate the stored row, the other
    /// fields carry the new values.
    /// </summary>
    public class VeiBonusRevendaUpdateModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalBonus { get; set; }
        public int OriginalRevenda { get; set; }

        public int Empresa { get; set; }
        public int Bonus { get; set; }
        public int Revenda { get; set; }

        public VeiBonusRevendaUpdateModel(VeiBonusRevendaModel registroBase, VeiBonusRevendaBaseModel registroOriginal)
        {
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.OriginalBonus = registroOriginal.Bonus;
            this.OriginalRevenda = registroOriginal.Revenda;

            this.Empresa = registroBase.Empresa;
            this.Bonus = registroBase.Bonus;
            this.Revenda = registroBase.Revenda;
        }
    }
}
