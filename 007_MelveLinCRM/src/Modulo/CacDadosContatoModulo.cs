/*
 * Supplies contact type and subtype lists, keyed by empresa and, for subtypes, by a parent type.
 * SelTipoContato and SelSubTipoContato fill a SelRegistro with key, separators, columns and a SQL
 * text built from the filter object's Empresa and TipoContato, then run it with execute(). The
 * paginated variants instead hand a parameterized base SELECT to SQLPaginacao. The class itself
 * serves as the filter, carrying Empresa, TipoContato and the inherited Selecionados.
 */
using System;
using System.Dynamic;
using MelveLin.DTO.Models.CRM;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;

namespace MelveLin.CRM.Modulo
{
    public class CacDadosContatoModulo : BuscaSelRegistro
    {
        public int Empresa { get; set; }
        public int? TipoContato { get; set; }


        /// <summary>
        /// Configures a single-choice lookup with Codigo/Descricao columns, records separated by
        /// commas and fields by dots, then executes it and returns the filled SelRegistro. The
        /// filter's Empresa is written straight into the SQL text, and the caller's current
        /// selection is passed through.
        /// </summary>
        public SelRegistro SelTipoContato(CacDadosContatoModulo pFiltro)
        {
            SelRegistro pRetorno = new SelRegistro();
            pRetorno.fCampoChave = "Empresa;Codigo";
            pRetorno.fChaveTipoString = false;
            pRetorno.fSeparadorCampo = ".";
            pRetorno.fSeparadorRegistro = ",";
            pRetorno.Colunas = new string[] { "Codigo", "Descricao" };
            pRetorno.fCommandText = $@"SELECT TIPO_CONTATO as Codigo,
                                         DES_TIPO_CONTATO as Descricao
                                    FROM CAC_TIPO_CONTATO 
                                   WHERE EMPRESA = {pFiltro.Empresa} 
                                ORDER BY TIPO_CONTATO";
            pRetorno.fMultiplaEscolha = false;
            pRetorno.fCampoDescricao = "Descricao";
            pRetorno.fSelecionados = pFiltro.Selecionados;
            pRetorno.execute();
            return pRetorno;
        }

        /// <summary>
        /// TipoContato must have a value: a null int? interpolates as an empty string, which leaves
        /// the TIPO_CONTATO comparison without a right-hand side.
        /// </summary>
        public SelRegistro SelSubTipoContato(CacDadosContatoModulo pFiltro)
        {
            SelRegistro pRetorno = new SelRegistro();
            pRetorno.fCampoChave = "Empresa;Codigo";
            pRetorno.fChaveTipoString = false;
            pRetorno.fSeparadorCampo = ".";
            pRetorno.fSeparadorRegistro = ",";
            pRetorno.Colunas = new string[] { "Codigo", "Descricao" };
            pRetorno.fCommandText = $@"SELECT SUB_TIPO_CONTATO as Codigo,
                                         DES_SUB_TIPO_CONTATO as Descricao
                                    FROM CAC_SUB_TIPO_CONTATO 
                                   WHERE EMPRESA = {pFiltro.Empresa} 
                                     AND TIPO_CONTATO = {pFiltro.TipoContato}
                                ORDER BY SUB_TIPO_CONTATO";
            pRetorno.fMultiplaEscolha = false;
            pRetorno.fCampoDescricao = "Descricao";
            pRetorno.fSelecionados = pFiltro.Selecionados;
            pRetorno.execute();
            return pRetorno;
        }

        /// <summary>
        /// Throws before building anything when the request has no DadosAdicionais. Otherwise the
        /// SELECT keeps its :Empresa placeholder and is handed to SQLPaginacao together with the
        /// request.
        /// </summary>
        public SQLPaginacaoResultado<CacTipoContatoFiltroModel> SelTipoContatoPaginado(SQLPaginacaoRequest<CacTipoContatoFiltroModel, CacTipoContatoDadosAdicionaisModel> pFiltro)
        {
            if (pFiltro.DadosAdicionais == null)
            {
                throw new Exception($"Dados adicionais não podem ser nulo.");
            }

            String Sql = @"SELECT TIPO_CONTATO as Codigo, 
                                         DES_TIPO_CONTATO as Descricao  
                                    FROM CAC_TIPO_CONTATO 
                                   WHERE EMPRESA = :Empresa ";

            return new SQLPaginacao().SQLPaginationExecute<CacTipoContatoFiltroModel, CacTipoContatoDadosAdicionaisModel, CacTipoContatoFiltroModel>(pFiltro, Sql, true, "TIPO_CONTATO");
        }

        /// <summary>
        /// Same shape as SelTipoContatoPaginado, with a second placeholder :TipoContato so that
        /// subtypes are read for one parent type.
        /// </summary>
        public SQLPaginacaoResultado<CacSubTipoContatoFiltroModel> SelSubTipoContatoPaginado(SQLPaginacaoRequest<CacSubTipoContatoFiltroModel, CacSubTipoContatoDadosAdicionaisModel> pFiltro)
        {
            if (pFiltro.DadosAdicionais == null)
            {
                throw new Exception($"Dados adicionais não podem ser nulo.");
            }

            String Sql = @"SELECT SUB_TIPO_CONTATO as Codigo,
                                         DES_SUB_TIPO_CONTATO as Descricao
                                    FROM CAC_SUB_TIPO_CONTATO 
                                   WHERE EMPRESA = :Empresa 
                                     AND TIPO_CONTATO = :TipoContato ";

            return new SQLPaginacao().SQLPaginationExecute<CacSubTipoContatoFiltroModel, CacSubTipoContatoDadosAdicionaisModel, CacSubTipoContatoFiltroModel>(pFiltro, Sql, true, "SUB_TIPO_CONTATO");
        }

    }
}
