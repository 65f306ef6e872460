namespace MelveLin.DTO.Models.Cadastro
{
    /// <summary>
    /// Stock result filter holding only Empresa.
    /// </summary>
    public class FiltroResultadoEstoqueModel
    {
        public int Empresa { get; set; }
    }
}
