namespace MelveLin.DTO.Models.Base
{
    public class ObterInfoVeiculoResult
    {
    }
}
