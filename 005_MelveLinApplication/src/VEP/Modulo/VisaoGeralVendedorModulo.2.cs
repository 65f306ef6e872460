/*
 * Entry points for a seller's portfolio overview and performance detail. Each first normalizes the
 * filter through ValidaOrigem and then reads by company, dealership, seller and date. ValidaOrigem
 * changes the passed filter in place. So the seller and date that ObterCarteiraVendedor and
 * ObtemDetalhamentoVendedorUsuario read with .Value are the ones it checked or set. Its return
 * value is not used by either caller.
 */
using System;
using System.Collections.Generic;
using MelveLin.Infra.Modulos;
using MelveLin.Application.VEP.Modulo.Contatos;
using MelveLin.DTO.Models.VEP;
using MelveLin.DTO.Models.VEP.Gestao;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Utils.CNPComponentes;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;

namespace MelveLin.Application.VEP.Modulo
{
    public partial class VisaoGeralVendedorModulo
    {
        /// <summary>
        /// Obtém apenas as informações da carteira do vendedor.</summary>
        /// <param name="dados"></param>
        /// <returns></returns>
        public VisaoGeralVendedorModel ObterCarteiraVendedor(CarteiraVendedoresFiltroModel dados)
        {
            ValidaOrigem(dados);

            // Runs before ObterVisaoGeralVendedor with the same arguments; its return value is not
            // used here.
            ObtemEstatisticaVendedor(dados.Empresa, dados.Revenda, dados.Vendedor.Value, dados.Data.Value);

            return ObterVisaoGeralVendedor(dados.Empresa, dados.Revenda, dados.Vendedor.Value, dados.Data.Value);
        }

        /// <summary>
        /// Valida e formeca o vendedor e data fornecidos a rota.
        /// </summary>
        /// <param name="dados"></param>
        /// <returns></returns>
        private CarteiraVendedoresFiltroModel ValidaOrigem(CarteiraVendedoresFiltroModel dados)
        {
            int OrigemWebVEP = (int)DTO.Models.Geral.OrigensInternas.WebVEP;

            // From the WebVEP origin the caller must send both seller and date. Any other origin
            // gets the seller from the logged user and a default or adjusted date.
            if (dados.CodigoOrigem == OrigemWebVEP)
            {
                // A seller code of 0 passes; only a null or negative code is refused, with HTTP
                // 412.
                if (dados.Vendedor == null || dados.Vendedor < 0)
                    throw new BeltaroException("Vendedor não selecionado!", httpStatusCode: 412);

                if (dados.Data == null)
                    throw new BeltaroException("Campo data obrigatório!", httpStatusCode: 412);

            }
            else
            {
                dados.Vendedor = ObtemVendedor(dados.Empresa, dados.Revenda, dados.Usuario);

                if (dados.Data == null)
                {
                    // Without a date, the current moment is used, time included.
                    dados.Data = DateTime.Now;
                }
                else if (dados.Data < DateTime.Now.PrimeiroDia().Date)
                {
                    // A date before the first day of the current month is replaced by UltimoDia of
                    // that date. Dates in the current month or later are kept as sent.
                    dados.Data = dados.Data.Value.UltimoDia();
                }

            }

            return dados;
        }

        /// <summary>
        /// Busca o detalhamento da performance do vendedor já considerando informações de usuario
        /// </summary>
        /// <param name="dados"></param>
        /// <returns></returns>
        public DetalhamentoVisaoGeralVendedorModel ObtemDetalhamentoVendedorUsuario(CarteiraVendedoresFiltroModel dados)
        {
            ValidaOrigem(dados);

            return ObtemDetalhamentoVendedor(dados.Empresa, dados.Revenda, dados.Vendedor.Value, dados.Data.Value);
        }
    }
}
