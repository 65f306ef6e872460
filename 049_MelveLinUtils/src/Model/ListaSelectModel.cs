namespace MelveLin.Utils.Model
{
    /// <summary>
    /// One option of a select list: its value and its description (read by Dapper from
    /// "... Valor, ... Descricao" columns, or made from a fixed list).
    /// </summary>
    public class ListaSelectModel
    {
        public ListaSelectModel()
        {
        }

        public ListaSelectModel(int valor, string descricao)
        {
            Valor = valor;
            Descricao = descricao;
        }

        public int Valor { get; set; }
        public string Descricao { get; set; }
    }
}
