namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Tabela usada dentro do procedure LXP_Pv_0855_Buscar_PrecoPromocao 
    /// </summary>
    public class ItemPromocao
    {
        /// <summary>
        /// Promotion price and the promotion code it came from.
        /// </summary>
        public double PrecoPromocao { get; set; }
        public int Promocao { get; set; }
    }
}
