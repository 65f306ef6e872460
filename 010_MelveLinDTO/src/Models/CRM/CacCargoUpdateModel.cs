namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Update parameters: the new values of every column plus the Original* keys of the stored row,
    /// so an update can also change a key and still find the row by its old one.
    /// </summary>
    public class CacCargoUpdateModel : CacCargoModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalCargo { get; set; }

        public CacCargoUpdateModel(CacCargoModel registroBase, CacCargoBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            OriginalCargo = registroOriginal.Cargo;
            this.Empresa = registroBase.Empresa;
            this.Cargo = registroBase.Cargo;
            this.CodigoH3s = registroBase.CodigoH3s;
            this.Revenda = registroBase.Revenda;
            this.Nivel = registroBase.Nivel;
            this.CargoSubstituto = registroBase.CargoSubstituto;
            this.DesCargo = registroBase.DesCargo;
        }
    }
}
