/*
 * Declares the operations for listing Marca records that are linked or not linked, either as full
 * lists or as paginated results, and for linking them to or unlinking them from a catalog. Every
 * method except the two paginated queries takes an optional IDbTransaction that defaults to null.
 */
using MelveLin.DTO.Models.Tordavo;
using MelveLin.DTO.Requests.Tordavo;
using MelveLin.Utils.Model;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Tordavo.Interfaces
{
    public interface IFraMarcaModulo
    {
        List<Marca> ObterListaMarcasNaoVinculadas(IDbTransaction? transaction = null);
        /// <summary>
        /// The paginated queries take only a filter request, with no transaction parameter.
        /// </summary>
        SQLPaginacaoResultado<FraMarcasNaoVinculadasModel> ObterListaMarcasNaoVinculadasPaginado(SQLPaginacaoRequest<FraMarcasNaoVinculadasFiltroModel, SQLPaginacaoDadosAdicionaisVazio> filtro);
        List<FraMarcaVinculada> ObterListaMarcasVinculadas(IDbTransaction? transaction = null);
        SQLPaginacaoResultado<FraMarcasVinculadasModel> ObterListaMarcasVinculadasPaginado(SQLPaginacaoRequest<FraMarcasVinculadasFiltroModel, SQLPaginacaoDadosAdicionaisVazio> filtro);

        /// <summary>
        /// Returns a list for one marcaCod, so callers must handle zero or several matches.
        /// </summary>
        List<FraMarcaVinculada> ObterMarcaVinculada(string marcaCod, IDbTransaction? transaction = null);

        //Rotinas de Catalogo
        string VinculaMarcaCatalogo(FraMarcaVinculaCatalogoRequest fraMarcaVinculada, IDbTransaction? transaction = null);
        string DesVinculaMarcaCatalogo(FraMarcaDesvinculaCatalogoRequest request, IDbTransaction? transaction = null);
        List<int> ObterIdMarcasVinculasCatalogo(string marcaCod, string fraMarcaId, IDbTransaction? transaction = null);
        FraMarcaModel ObterMarcaVinculadaCatalogo(string marcaCod, IDbTransaction? transaction = null);
    }
}
