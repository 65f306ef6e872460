namespace MelveLin.DTO.Models.Cadastro
{
    /// <summary>
    /// Empty class: no properties, so it carries no data.
    /// </summary>
    public class ResultadoEstoqueModel
    {
    }
}
