namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Encapsula relacão de valores da classificação ABC por semanas de estoque e por classificaçalão 
    /// ABC para calculo de rentabilidade do item
    /// </summary>
    public class ItemClassificacaoABC
    {
        /// <summary>
        /// Rentabilidade para itens inativos, sempre 0
        /// </summary>
        public double PerRentClassN { get; set; }

        /// <summary>
        /// Rentabilidade para itens classificados como A
        /// </summary>
        public double PerRentClassA { get; set; }

        /// <summary>
        /// Rentabilidade para itens classificados com B
        /// </summary>
        public double PerRentClassB { get; set; }

        /// <summary>
        /// Rentabilidade para itens classificados com C
        /// </summary>
        public double PerRentClassC { get; set; }

        /// <summary>
        /// Rentabilidade para itens classificados com D1
        /// </summary>
        public double PerRentClassD1 { get; set; }

        /// <summary>
        /// Quantidade maxima de meses que o item pode permanecer no estoque dentro da camada D1
        /// </summary>
        public double QtdMesEstoqueMaxD1 { get; set; }

        /// <summary>
        /// Rentabilidade para itens classificados com D2
        /// </summary>
        public double PerRentClassD2 { get; set; }

        /// <summary>
        /// Quantidade maxima de meses que o item pode permanecer no estoque dentro da camada D2
        /// </summary>
        public double QtdMesEstoqueMaxD2 { get; set; }


        /// <summary>
        /// Rentabilidade para itens classificados com D3
        /// </summary>
        public double PerRentClassD3 { get; set; }

    }
}
