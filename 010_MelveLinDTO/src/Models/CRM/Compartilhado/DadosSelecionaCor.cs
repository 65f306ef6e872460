namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    /// <summary>
    /// The model whose exterior colours the attendance sheet lists.
    /// </summary>
    public class DadosSelecionaCorExterna
    {
        public int Empresa { get; set; }
        public string Modelo { get; set; }
    }

    /// <summary>
    /// The model and the exterior colour already chosen, whose interior colours the sheet lists.
    /// </summary>
    public class DadosSelecionaCorInterna : DadosSelecionaCorExterna
    {
        public string CorExterna { get; set; }
    }
}
