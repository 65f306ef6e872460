namespace MelveLin.Utils.Model
{
    /// <summary>
    /// A part's current promotion (PEC_PROMOCAO / PEC_ITEM_PROMOCAO): its number, the departments it
    /// is valid for (comma-separated, null for all) and the promotional price.
    /// </summary>
    public class ConsultaPromocaoModel
    {
        public int Promocao { get; set; }
        public string DepartamentosValidade { get; set; }
        public decimal PrecoPromocao { get; set; }
    }
}
