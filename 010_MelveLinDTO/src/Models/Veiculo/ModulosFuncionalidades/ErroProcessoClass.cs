/*
 * Wraps a single Erro string. Nothing in this type sets or checks it.
 */
namespace MelveLin.DTO.Models.Veiculo.ModulosFuncionalidades
{
    public class ErroProcessoClass
    {
        public string Erro { get; set; }
    }
}
