/*
 * Gathers the lookup lists a proposal screen needs when no vehicle is chosen: colours, categories,
 * the category of the requested model, fuels and sale types. Each list comes from its own module
 * or query, keyed by the request's Empresa. The sale types come from the brand of the Empresa and
 * Revenda pair.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.Infra.Modulos;
using MelveLin.Veiculo.Modulo;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.CRM.Modulo
{
    public class ParametrosPropostaSemVeiculoModulo : BaseModulo
    {
        public ParametrosPropostaSemVeiculoResponse ObterParametrosPropostaSemVeiculo(ParametrosPropostaSemVeiculoRequest request)
        {
            ParametrosPropostaSemVeiculoResponse result = new ParametrosPropostaSemVeiculoResponse();

            // Lists every vehicle category of the company, ordered by its numeric code, as code
            // and description pairs.
            string querycategoria = $@"select CATEGORIA_VEICULO as Codigo, DES_CATEGORIA_VEICULO as Descricao
                    from VEI_CATEGORIA_VEICULO
                    where EMPRESA = {request.Empresa}
                    order by CATEGORIA_VEICULO";

            result.Cor = new VeiCorModulo().SelecionaCor(request.Empresa);
            result.Categoria = DbContext.ObterLista<CategoriaComCodigo>(querycategoria);
            // Looks up the category tied to request.Modelo, separate from the full category list
            // above.
            result.CategoriaSelecionada = new ConsultaVeiculosModulo().ConsultarCategoriaVeiculoModelo(request.Empresa, request.Modelo);
            result.Combustivel = new VeiCombustivelModulo().GetCombustivel().ToList();

            // The response is freshly constructed, so this creates the list unless the constructor
            // already did, and the Add calls below need it to exist.
            if (result.TipoVenda == null)
            {
                result.TipoVenda = new List<TipoVendaComCodigo>();
            }

            // For brand code "TOYO" only the "Normal" sale type (code 2) is offered. Every other
            // brand gets codes 0, 1 and 2.
            if (Geral.Modulos.GerMarcaModulo.ObterMarca(request.Empresa, request.Revenda) == "TOYO")
            {
                result.TipoVenda.Add(new TipoVendaComCodigo { TipoVenda = "Normal", Codigo = 2 });
            }
            else
            {
                result.TipoVenda.Add(new TipoVendaComCodigo { TipoVenda = "Direta (WEB)", Codigo = 0 });
                result.TipoVenda.Add(new TipoVendaComCodigo { TipoVenda = "Frotista", Codigo = 1 });
                result.TipoVenda.Add(new TipoVendaComCodigo { TipoVenda = "Normal", Codigo = 2 });
            }

            return result;
        }
    }
}
