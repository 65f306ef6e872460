/*
 * Maintains the set of revendas linked to one Empresa/Codigo pair in VEI_TAXA_REVENDA.
 * ObterListaVeiTaxaRevenda reads the links joined with GER_REVENDA names. SelRevendasEmTaxas uses
 * that list to pre-mark rows in a selection grid over all revendas of the empresa.
 * AlterarRevendasEmTaxas writes a selection back by deleting every link for the pair and inserting
 * one row per selected code. The selection travels as one string of revenda codes separated by
 * "§".
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using Dapper;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.Geral;
using MelveLin.Utils.CNPComponentes;
using MelveLin.ExceptionManager;

namespace MelveLin.Veiculos.Modulos;

public class VeiTaxaRevendaModulo : BaseModulo
{
    #region Construtores públicos

    public VeiTaxaRevendaModulo() : this(null) { }

    public VeiTaxaRevendaModulo(IMelveLinDbContext dbContext)
        : base(dbContext)
    {
    }

    #endregion

    #region Definições de métodos

    #region Validações

    #endregion

    #region Consultas

    #region Pesquisa de registros para consultas

    /// <summary>
    /// Inner join: a link whose revenda has no GER_REVENDA row in the same empresa is left out.
    /// Rows come back ordered by revenda, since empresa and codigo are fixed by the filter.
    /// </summary>
    public List<VeiTaxaRevendaRazaoSocial> ObterListaVeiTaxaRevenda(int Empresa, int Codigo, IDbTransaction transaction = null)
    {
        string sqlString =
                    @"select 
                               TR.EMPRESA as Empresa,
                               TR.CODIGO as Codigo, 
                               TR.REVENDA as Revenda,
                               RE.RAZAO_SOCIAL as RazaoSocial 
                        from VEI_TAXA_REVENDA TR, 
                             GER_REVENDA RE 
                                    where TR.EMPRESA = RE.EMPRESA 
                                        and TR.REVENDA = RE.REVENDA 
                                        and TR.EMPRESA = :Empresa 
                                        and TR.CODIGO = :Codigo
                                    order by TR.EMPRESA, 
                                             TR.CODIGO, 
                                             TR.REVENDA ";

        return DbContext.ObterLista<VeiTaxaRevendaRazaoSocial>(sqlString, new { Empresa, Codigo }, transaction);
    }
    #endregion

    #endregion

    #region CRUD

    #region CREATE

    public string CriaRegistroVeiTaxaRevenda(VeiTaxaRevendaModel registro, IDbTransaction transaction = null)
    {
        string sqlCommand =
                @"INSERT INTO VEI_TAXA_REVENDA (
					EMPRESA,
					CODIGO,
					REVENDA)
					VALUES (
					:Empresa,
					:Codigo,
					:Revenda)";
        // Zero affected rows give a status message instead of an exception; database errors are
        // not wrapped here, unlike in the delete below.
        if (DbContext.Execute(sqlCommand, registro, transaction) > 0)
        {
            return "Registro gravado com sucesso";
        }
        else
        {
            return "Nenhum registro foi gravado";
        }
    }
    #endregion


    #region DELETE

    /// <summary>
    /// Removes every link for the pair, not a single revenda; finding none is reported in the
    /// returned message, not as an error.
    /// </summary>
    public string ExcluiRegistrosVeiTaxaRevenda(int Empresa, int Codigo, IDbTransaction transaction = null)
    {
        string sqlString = @"DELETE FROM VEI_TAXA_REVENDA WHERE EMPRESA = :Empresa
                    AND CODIGO = :Codigo";
        try
        {
            var ret = DbContext.Execute(sqlString, new VeiTaxaRevendaModel() { Empresa = Empresa, Codigo = Codigo }, transaction);
            if (ret > 0)
            {
                return ret + " registro(s) excluído(s) com sucesso";
            }
            else
            {
                return "Nenhum registro foi excluído.";
            }
        }
        catch (Exception err)
        {
            // Any failure is rethrown as BeltaroException with code 412, with the full text of the
            // original exception appended to the message.
            throw new BeltaroException("Erro ao excluir registro na tabela 'VEI_TAXA_REVENDA'." + err.ToString(), null, 412);
        }
    }

    #endregion

    #region Funções Personalizadas

    public SelRegistro SelRevendasEmTaxas(SelregistroVeiTaxaRevendaModel pFiltro, bool multiplaEscolha = true)
    {
        // Selection grid over all revendas of pFiltro.Empresa, keyed by the first column (Rev.);
        // its record separator "§" is the same one AlterarRevendasEmTaxas splits on.
        SelRegistro selRegistro = new()
        {
            fChaveTipoString = false,
            fSeparadorCampo = "<|>",
            fSeparadorRegistro = "§",
            fCampoChave = "Rev.",
            Colunas = new string[] { "Rev.", "Razão Social" },
            fCommandText = $@"SELECT REVENDA as Revenda, 
                                         RAZAO_SOCIAL as RazaoSocial
                                  FROM GER_REVENDA 
                                         WHERE EMPRESA = {pFiltro.Empresa} ",
            fIndice = 0,
            fMultiplaEscolha = multiplaEscolha,
            fSelecionados = pFiltro.Selecionados
        };

        // The pre-marked set comes from the stored links and replaces the pFiltro.Selecionados
        // assigned above; e.g. stored revendas 3 and 7 give "3§7".
        var ret = ObterListaVeiTaxaRevenda(pFiltro.Empresa, pFiltro.Codigo).Select(m => m.Revenda).ToList();
        selRegistro.fSelecionados = string.Join("§", ret);
        selRegistro.execute();
        return selRegistro;

    }

    public void AlterarRevendasEmTaxas(SelregistroVeiTaxaRevendaModel model)
    {
        // Existing links are deleted before the empty check, so an empty Selecionados throws after
        // the pair has already lost its rows; neither this call nor the inserts receive a
        // transaction.
        ExcluiRegistrosVeiTaxaRevenda(model.Empresa, model.Codigo);

        if (string.IsNullOrEmpty(model.Selecionados))
            throw new BeltaroException("Nenhuma informação selecionada!", null, 412);

        // E.g. "3§7" yields two inserts, for revendas 3 and 7, under the same Empresa and Codigo;
        // each insert's status message is discarded.
        string[] selecionados = model.Selecionados.Split("§", StringSplitOptions.None);
        foreach (var registro in selecionados)
        {
            var registroModel = new VeiTaxaRevendaModel
            {
                Empresa = model.Empresa,
                Codigo = model.Codigo,
                Revenda = registro.ToInt()
            };
            CriaRegistroVeiTaxaRevenda(registroModel);
        }
    }
    #endregion

    #endregion

    #endregion

}
