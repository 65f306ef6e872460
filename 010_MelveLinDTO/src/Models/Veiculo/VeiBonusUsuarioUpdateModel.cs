namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Update payload whose key may change: the Original* keys locate the stored row, the other
    /// fields carry the new values.
    /// </summary>
    public class VeiBonusUsuarioUpdateModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalBonus { get; set; }
        public int OriginalUsuario { get; set; }

        public int Empresa { get; set; }
        public int Bonus { get; set; }
        public int Usuario { get; set; }

        public VeiBonusUsuarioUpdateModel(VeiBonusUsuarioModel registroBase, VeiBonusUsuarioBaseModel registroOriginal)
        {
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.OriginalBonus = registroOriginal.Bonus;
            this.OriginalUsuario = registroOriginal.Usuario;

            this.Empresa = registroBase.Empresa;
            this.Bonus = registroBase.Bonus;
            this.Usuario = registroBase.Usuario;
        }
    }
}
