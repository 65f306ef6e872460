/*
 * Plain parameter holder of int keys, double quantities and one bool flag, all settable, with no
 * validation.
 */
namespace MelveLin.Oficina.Model
{
    public class ParamQuantidadeDevolucaoModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int ItemEstoque { get; set; }

        public double Quantidade { get; set; }

        public double QuantidadeDisponivel { get; set; }

        /// <summary>
        /// This is false unless a caller sets it.
        /// </summary>
        public bool IntegracaoSimova { get; set; }

        public double QuantidadeDevolvidaSimova { get; set; }
    }
}
