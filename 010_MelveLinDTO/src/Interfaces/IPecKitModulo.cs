/*
 * Contract for parts kits: query, create, change, delete, price, discount and duplicate kits
 * within an empresa.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Pecas;

namespace MelveLin.DTO.Interfaces
{
    public interface IPecKitModulo
    {
        /// <summary>
        /// A filter query that returns a list; pExcecaoSemRetorno, pObrigaFiltro and
        /// pObrigaExistirRevenda default to true, and the other flags default to false.
        /// </summary>
        List<PecKitModel> GetPecKit(ConsultaKit pFiltro, bool pBuscaSimples = false, bool pExcecaoSemRetorno = true, bool pObrigaFiltro = true, bool pProcuraTodaDescricao = false, bool pProcuraModeloNull = false, bool pObrigaExistirRevenda = true);
        List<AtualizaPrecoKitECommerce> AtualizaPrecoKitECommerce(AtualizaPrecoKitECommerceRequestModel pFiltro);
        /// <summary>
        /// PostKit and GravarKit return an int, while PutKit returns nothing.
        /// </summary>
        int PostKit(DetalhePecKitModel model);
        void PutKit(DetalhePecKitModel model);
        bool DeleteKit(int Empresa, int Kit);
        List<ListaPrecoPecasMarkup> GetItemEstoque(int Empresa, int ItemEstoque);
        /// <summary>
        /// CalculaPreco is passed as a char flag rather than a bool.
        /// </summary>
        PrecoKit GetPrecos(int Empresa, int Revenda, int Kit, char CalculaPreco);
        /// <summary>
        /// This overload returns a single kit by empresa and kit, not a list.
        /// </summary>
        PecKitModel GetPecKit(int empresa, int kit, IDbTransaction transaction = null);
        int GravarKit(GravarKitModel model);
        bool CalculaPrecoPeca(int pEmpresa, int pKit, IDbTransaction transaction = null);
        bool CalculaPrecoServico(int pEmpresa, int pKit, IDbTransaction transaction = null);
        /// <summary>
        /// Takes a System.Data.Common.DbTransaction, unlike the IDbTransaction used by the
        /// CalculaPreco methods.
        /// </summary>
        int BuscaDescontoKit(int pEmpresa, int pKit, System.Data.Common.DbTransaction Transaction = null);
        string DuplicaKitModelo(DuplicaKitModeloRequestModel model);
        string DuplicarKit(DuplicaKitRequestModel model);
    }
}
