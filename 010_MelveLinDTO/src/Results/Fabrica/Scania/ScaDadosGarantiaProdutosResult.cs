/*
 * Base row for one product line of an IdGarantia, with Sequencia, Item as an int, QtdOs, QtdRr and
 * a unit value. ScaDadosGarantiaProdutosIDGarantiaResult builds on it.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using System.ComponentModel.DataAnnotations;


using System.ComponentModel.DataAnnotations.Schema;


namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaDadosGarantiaProdutosResult
    {

        public long IdGarantia { get; set; }

        public int Sequencia { get; set; }

        public int? Empresa { get; set; }

        public int? Item { get; set; }

        public double? QtdOs { get; set; }

        public double? QtdRr { get; set; }

        public int NroSolicitacao { get; set; }

        public double? VlrUnitario { get; set; }

        /// <summary>
        /// Tipo is a char, so an unset value is '\0', not null.
        /// </summary>
        public char Tipo { get; set; }
    }
}
