using MelveLin.DTO.Models.Pecas;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Prices of the counter-sale items listed for a concurrent coupon: the public price with the
    /// user's price policy applied, then replaced by the promotion price valid for the
    /// salesperson's department.
    /// </summary>
    public static class CupomConcomitanteModulo
    {
        /// <summary>
        /// Applies the percentage of the user's current policy (1 to 4) to the price; the increase
        /// is rounded to 2 places. With no policy row or no current policy the price is returned
        /// unchanged.
        /// </summary>
        public static double CalculaPrecoPolitica(int empresa, int revenda, int usuario, double preco, PecParametroPctPolitica politicaPreco, int? politicaAtual)
        {
            if (politicaPreco == null || politicaAtual == null)
                return preco;

            double? percentual = null;
            switch (politicaAtual.Value)
            {
                case 1: percentual = politicaPreco.PercentualPolitica1; break;
                case 2: percentual = politicaPreco.PercentualPolitica2; break;
                case 3: percentual = politicaPreco.PercentualPolitica3; break;
                case 4: percentual = politicaPreco.PercentualPolitica4; break;
            }

            if (percentual == null)
                return preco;

            return preco + (preco * percentual.Value / 100).Arredonda(2);
        }

        /// <summary>
        /// Returns the promotion price of the item valid now for the department (a department
        /// below zero, the value given for a user who is no salesperson, matches any promotion),
        /// or the price given when the item is in no promotion.
        /// </summary>
        public static double BuscaPrecoPromocao(int empresa, int revenda, int usuario, int itemEstoque, double preco, out bool temPromocao, int departamento)
        {
            var precoPromocao = PecPrecoCustoModulo.VerificaPrecoPromocao(empresa, revenda, departamento < 0 ? "" : departamento.ToString(), null, itemEstoque);

            temPromocao = precoPromocao != null;

            return precoPromocao ?? preco;
        }
    }
}
