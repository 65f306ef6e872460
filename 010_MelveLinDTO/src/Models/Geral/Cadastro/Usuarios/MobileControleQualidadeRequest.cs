/*
 * Declares a request class without properties; instances hold nothing.
 */
namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class MobileControleQualidadeRequest
    {
    }
}
