namespace MelveLin.DTO.Models.Cadastro
{
    /// <summary>
    /// Empty class with no members; instances hold no values.
    /// </summary>
    public class ResultadoBuscarVeiculosModel
    {
    }
}
