/*
 * Reads, writes and selects rows of VEI_DESPESA, keyed by company and expense code, with SINAL
 * separating '+' and '-' entries. The read queries share the SQL_SELECT and SQL_FROM fragments.
 * Create, update and delete each run one statement through the inherited DbContext, inside the
 * caller's transaction when one is passed. They write a change-log entry only when a row was
 * affected and return a status message. Update and delete read the current row first so the log
 * receives it as the before image. The two SelRegistro builders configure the selection component
 * with a SQL command and execute it before returning it.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Geral;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.Veiculos;
public class VeiDespesaModulo : BaseModulo
{
    readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
    public VeiDespesaModulo() : this(null) { }

    /// <summary>
    /// Starts with a space and has no FROM, so SQL_FROM and a WHERE clause must be appended. The
    /// aliases match the VeiDespesaModel property names.
    /// </summary>
    private string SQL_SELECT = @" select EMPRESA Empresa,
						 DESPESA Despesa,
						 DES_DESPESA DesDespesa,
						 SINAL Sinal,
						 INATIVO_CONSULTAS InativoConsultas ";

    private string SQL_FROM =
            @"from VEI_DESPESA";
    public VeiDespesaModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
    {

    }


    /// <summary>
    /// Returns all expenses of one company in database order, with no sorting.
    /// </summary>
    public List<VeiDespesaModel> ObterListaVeiDespesa(int empresa, IDbTransaction transaction = null)
    {
        string sql = @$" {SQL_SELECT}
						  {SQL_FROM}
						  where EMPRESA = :empresa ";


        return this.DbContext.ObterLista<VeiDespesaModel>(sql, new
        {
            empresa
        }, transaction);
    }

    /// <summary>
    /// The :Empresa and :Despesa parameters are bound from the identifier object's properties.
    /// </summary>
    public VeiDespesaModel ObterRegistroVeiDespesa(VeiDespesaBaseModel identificadorRegistro, IDbTransaction transaction = null)
    {
        string sql = @$" {SQL_SELECT}
						  {SQL_FROM}
						  where EMPRESA = :Empresa
							and DESPESA = :Despesa";

        return this.DbContext.Obter<VeiDespesaModel>(sql, identificadorRegistro, transaction);
    }

    public string CriaRegistroVeiDespesa(VeiDespesaModel registro, IDbTransaction transaction = null)
    {
        string sql = @"INSERT INTO VEI_DESPESA (
					EMPRESA,
					DESPESA,
					DES_DESPESA,
					SINAL,
					INATIVO_CONSULTAS)
					VALUES (
					:Empresa,
					:Despesa,
					:DesDespesa,
					:Sinal,
					:InativoConsultas)";

        // The log uses action "I" and passes the new record as both before and after. The key text
        // is Empresa-Despesa, for example 1-12. Revenda is used only for the log.
        if (this.DbContext.Execute(sql, registro, transaction) > 0)
        {
            _funcoesGerais.GravaLogAlteracao(registro.Empresa, registro.Revenda, "I", "VEI_DESPESA", $"{registro.Empresa}-{registro.Despesa}", registro, registro);
            return "Registro gravado com sucesso";
        }
        else
        {
            return "Nenhum registro foi gravado";
        }
    }

    public string AlteraRegistroVeiDespesa(VeiDespesaModel registro, VeiDespesaBaseModel identificadorRegistro, IDbTransaction transaction = null)
    {
        // Loads the row under the old key before the update so the log can compare it with the new
        // values.
        var registroOriginal = this.DbContext.Obter<VeiDespesaModel>(SQL_SELECT + SQL_FROM + " where EMPRESA = :empresa and DESPESA = :despesa", new { empresa = identificadorRegistro.Empresa, despesa = identificadorRegistro.Despesa });

        // The SET also rewrites EMPRESA and DESPESA, so a row can be moved to a new key. The WHERE
        // binds :OriginalEmpresa and :OriginalDespesa from the VeiDespesaUpdateModel built at the
        // Execute call.
        string sql = @"UPDATE VEI_DESPESA SET 
						EMPRESA = :Empresa,
						DESPESA = :Despesa,
						DES_DESPESA = :DesDespesa,
						SINAL = :Sinal,
						INATIVO_CONSULTAS = :InativoConsultas
					WHERE
						EMPRESA = :OriginalEmpresa
					AND DESPESA = :OriginalDespesa";

        try
        {
            if (this.DbContext.Execute(sql, new VeiDespesaUpdateModel(registro, identificadorRegistro), transaction) > 0)
            {
                _funcoesGerais.GravaLogAlteracao(registro.Empresa, registro.Revenda, "A", "VEI_DESPESA", $"{registro.Empresa}-{registro.Despesa}", registroOriginal, registro);
                return "Registro atualizado com sucesso";
            }
            else
            {
                return "Nenhum registro foi atualizado";
            }
        }
        catch (Exception ex)
        {
            // Any failure in the update or the log is rethrown as BeltaroException with the full
            // inner exception text appended.
            throw new BeltaroException("Erro ao atualizar registro na tabela 'VEI_DESPESA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "");
        }
    }

    /// <summary>
    /// Revenda is not part of the delete key and is used only for the log entry.
    /// </summary>
    public string ExcluiRegistroVeiDespesa(int Empresa, int Revenda, int Despesa, IDbTransaction transaction = null)
    {
        var registroOriginal = this.DbContext.Obter<VeiDespesaModel>(SQL_SELECT + SQL_FROM + " where EMPRESA = :empresa and DESPESA = :despesa", new { empresa = Empresa, despesa = Despesa });

        string cmdText = "DELETE FROM VEI_DESPESA WHERE EMPRESA = :Empresa\n" +
                 "AND DESPESA = :Despesa";
        try
        {
            int ret = this.DbContext.Execute(cmdText, new VeiDespesaModel { Empresa = Empresa, Despesa = Despesa }, transaction);

            if (ret > 0)
            {
                // Deletion logs action "E" with the previously read row as both images. The
                // message carries the affected count, for example "1 registro(s) excluído(s) com
                // sucesso".
                _funcoesGerais.GravaLogAlteracao(Empresa, Revenda, "E", "VEI_DESPESA", $"{Empresa}-{Despesa}", registroOriginal, registroOriginal);
                return ret.ToString() + " registro(s) excluído(s) com sucesso";
            }
            else
            {
                return "Nenhum registro foi excluído.";
            }
        }
        catch (Exception ex)
        {
            throw new BeltaroException("Erro ao excluir registro na tabela 'VEI_DESPESA'." + ex.ToString());
        }
    }

    /// <summary>
    /// The company filter is interpolated into the SQL. Indice 0 adds SINAL '-', and 1 adds SINAL
    /// '+', each ordered by code. Any other index leaves the query unfiltered by sign and
    /// unordered. String keys use "." between fields and "," between records.
    /// </summary>
    public SelRegistro SelRegistroDespesasReceitas(SelRegistroVeiReceitasDespesas pFiltro)
    {
        SelRegistro SelRegistro = new SelRegistro();
        SelRegistro.fChaveTipoString = true;
        SelRegistro.fCampoChave = "Cód.";
        SelRegistro.fSeparadorCampo = ".";
        SelRegistro.fSeparadorRegistro = ",";
        SelRegistro.Colunas = new string[] { "Cód.", "Descrição" };

        SelRegistro.fCommandText =
            $@"select DESPESA, DES_DESPESA from VEI_DESPESA
                                      where EMPRESA = {pFiltro.Empresa}
                                         ";

        SelRegistro.fIndice = 0;
        SelRegistro.fMultiplaEscolha = pFiltro.MultiplaEscolha;
        SelRegistro.fSelecionados = pFiltro.Selecionados;

        switch (pFiltro.Indice)
        {
            case 0: SelRegistro.fCommandText += @" and   SINAL   = '-' 
													 order by DESPESA ";
                break;

            case 1: SelRegistro.fCommandText += @" and   SINAL   = '+' 
													 order by DESPESA ";
                break;
        }

        SelRegistro.execute();

        return SelRegistro;
    }

    /// <summary>
    /// Sinal '+' selects revenue rows, and any other value, including null, selects '-' rows. Under
    /// SQL comparison rules, INATIVO_CONSULTAS &lt;&gt; 'S' also drops rows where that column is
    /// NULL.
    /// </summary>
    public SelRegistro SelecionarDespesaSinal(SelRegistroVeiDespesa filtro, bool multiplaEscolha = true)
    {
        string comandText = "";

        if (filtro.Sinal == '+')
        {
            comandText += $@"SELECT DESPESA, 
                                        DES_DESPESA 
                                   FROM VEI_DESPESA
                                  WHERE EMPRESA = {filtro.Empresa}
                                    AND INATIVO_CONSULTAS <> 'S' 
                                    AND SINAL = '+' 
                                    ORDER BY DESPESA ";
        }
        else
        {
            comandText += $@"SELECT DESPESA, 
                                        DES_DESPESA 
                                   FROM VEI_DESPESA
                                  WHERE EMPRESA = {filtro.Empresa}
                                    AND INATIVO_CONSULTAS <> 'S' 
                                    AND SINAL = '-' 
                                    ORDER BY DESPESA ";
        }

        // Unlike SelRegistroDespesasReceitas, keys are numeric, no preselection is passed, and
        // multiple choice defaults to true.
        SelRegistro seleciona = new SelRegistro
        {
            fChaveTipoString = false,
            fCampoChave = "Cód.",
            fCampoDescricao = "Descrição",
            fCaption = "Seleção de Despesas",
            Colunas = new string[] { "Cód.", "Descrição" },
            fIndice = 0,
            fMultiplaEscolha = multiplaEscolha,
            fSelecionados = null,
            fCommandText = comandText
        };

        seleciona.execute();

        return seleciona;
    }
}
