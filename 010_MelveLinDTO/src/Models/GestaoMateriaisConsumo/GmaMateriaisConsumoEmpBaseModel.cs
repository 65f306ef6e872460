namespace MelveLin.DTO.Models.GestaoMateriaisConsumo
{
    public class GmaMateriaisConsumoEmpBaseModel
    {
    }
}
