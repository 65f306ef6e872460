namespace MelveLin.DTO.Models.Mobile
{
    /// <summary>
    /// A maker's vehicle type (MOB_TIPO_VEICULO) as listed for the model mapping: Id is the row
    /// that VEI_MODELO.ID_TIPO_VEICULO_DRARORO points at.
    /// </summary>
    public class MobTipoVeiculoSimplesModel
    {
        public int Id { get; set; }
        public int IdTipoVeiculo { get; set; }
        public string Marca { get; set; }
        public string Descricao { get; set; }
    }
}
