/*
 * Holds identifying text, an entry date and two price doubles as settable properties with no
 * logic. Unset strings are null and an unset dtaEntrada is DateTime.MinValue.
 */
using System;

namespace MelveLin.DTO.Models.Gerencial.Veiculos
{
    public class VeiculosEstoqueModel
    {
	    /// <summary>
	    /// empresa and revenda are ints here, not strings as in VeiculosAnaliticoModel.
	    /// </summary>
	    public int empresa { get; set; }
	    public int revenda { get; set; }
	    public string codigo { get; set; }
        public string chassi { get; set; }
	    public string desFamilia { get; set; }
	    public string codModelo { get; set; }
	    public string desModelo { get; set; }
	    public string opcionais { get; set; }
        /// <summary>
        /// numeroNotaNFEntrada is a string here but an int in VeiculosAnaliticoModel.
        /// </summary>
        public string numeroNotaNFEntrada { get; set; }
        public DateTime dtaEntrada { get; set; }
        public string novoUsado { get; set; }
        public double precoConcesssionario { get; set; }
        public double precoModelo { get; set; }
        public string situacao { get; set; }
    }
}
