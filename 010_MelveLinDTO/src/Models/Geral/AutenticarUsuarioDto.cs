namespace MelveLin.DTO.Models.Geral
{
    public class AutenticarUsuarioDto
    {
    }
}
