namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// A customer category (FAT_CATEGORIA_CLIENTE) in a combo.
    /// </summary>
    public class ComboFatCategoriaCliente
    {
        public int Categoria { get; set; }
        public string DesCategoriaCliente { get; set; }
    }

    /// <summary>
    /// The categories already chosen in the category picker ("categoria;..." records joined by ",").
    /// </summary>
    public class SelecionadosCategoria
    {
        public string Selecionados { get; set; }
    }

    /// <summary>
    /// A fixed option of a category list: its code and the text shown.
    /// </summary>
    public class Tipos
    {
        public Tipos(string codigo, string descricao)
        {
            Codigo = codigo;
            Descricao = descricao;
        }

        public string Codigo { get; set; }
        public string Descricao { get; set; }
    }
}
