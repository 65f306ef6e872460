/*
 * Three small result shapes: a single double value, a single financial cost figure, and a
 * transaction type with its description, valuation and subtype held as strings.
 */
namespace MelveLin.DTO.Models.Pecas
{
    using MelveLin.Utils;
    using System.ComponentModel.DataAnnotations.Schema;

    /// <summary>
    /// Tabela usada no Pv 855 36 
    /// </summary>
    public class RetornoValor
    {
        public double Valor { get; set; }   

    }

    public class RetornoCustoFin
    {
        public double CustoFin { get; set; }
    }

    public class RetornaTipoTransacao
    {
        public string TipoTransacao { get; set; }
        public string DescricaoTipoTransacao { get; set; }
        public string Valorizacao { get; set; }
        public string SubtipoTransacao { get; set; }
    }
}
