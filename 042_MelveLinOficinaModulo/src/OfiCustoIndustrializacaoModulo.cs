/*
 * Reads and maintains OFI_CUSTO_INDUSTRIALIZACAO rows, keyed by EMPRESA and CUSTO, through the
 * shared Conexao instance, and builds SelRegistro lookup lists for costs and for services.
 * GetSelectString supplies the aliased column list that both the list query and the existence
 * check reuse, so the model is filled the same way in both. The lookup builders read Empresa and
 * Selecionados from the module object passed as the filter, so a caller sets those on an instance
 * before asking for a list.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Utils;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;

namespace MelveLin.Oficina.Modulo
{
    public class OfiCustoIndustrializacaoModulo : BuscaSelRegistro
    {
        /// <summary>
        /// Company filter that the two SelRegistro builders read from the instance passed to them
        /// as pFiltro.
        /// </summary>
        public int Empresa { get; set; }

        public List<OfiCustoIndustrializacaoModel> GetOfiMntCustoIndustriacao(int empresa)
        {
            // Rows come back ordered by CUSTO within the one company.
            string query = $"{GetSelectString()} WHERE EMPRESA = {empresa} order by CUSTO";

            return Conexao.GetInstance().ObterLista<OfiCustoIndustrializacaoModel>(query); ;
        }

        private static string GetSelectString()
        {
            // The aliases match the model's camel-case property names, so each column lands in its
            // property.
            return @"select
                        EMPRESA as empresa,
                        CUSTO as custo,
                        DES_CUSTO as desCusto,
                        PERCENTUAL as percentual,
                        SERVICO as servico,
                        INATIVO_CONSULTAS as inativoConsultas,
                        TIPO_INDUSTRIALIZACAO as tipoIndustrializacao
                    from OFI_CUSTO_INDUSTRIALIZACAO";
        }

        public void PostOfiMntCustoIndustriacao(OfiCustoIndustrializacaoModel model)
        {
            string query = @"insert into OFI_CUSTO_INDUSTRIALIZACAO 
                                    ( EMPRESA , CUSTO , DES_CUSTO , PERCENTUAL , SERVICO , INATIVO_CONSULTAS , TIPO_INDUSTRIALIZACAO )
                                values
                                    (:empresa, :custo, :desCusto, :percentual, :servico, :inativoConsultas, :tipoIndustrializacao)";

            Conexao.GetInstance().Execute(query, model);
        }

        public void PutOfiMntCustoIndustriacao(OfiCustoIndustrializacaoModel model, int custo)
        {
            // The custo argument locates the row, while the model's custo sets its new value, so
            // the cost code can be renumbered. For example, custo 3 with model.custo 5 moves the
            // row from code 3 to code 5. EMPRESA is only a filter and is never changed here.
            string query = $@"update OFI_CUSTO_INDUSTRIALIZACAO set
                                    CUSTO = :custo,
                                    DES_CUSTO = :desCusto,
                                    PERCENTUAL = :percentual,
                                    SERVICO = :servico,
                                    INATIVO_CONSULTAS = :inativoConsultas,
                                    TIPO_INDUSTRIALIZACAO = :tipoIndustrializacao
                                where
                                    EMPRESA = {model.empresa} and
                                    CUSTO = {custo}";

            Conexao.GetInstance().Execute(query, model);
        }

        public void DeleteOfiMntCustoIndustriacao(int empresa, int custo)
        {
            string query = $@"delete from OFI_CUSTO_INDUSTRIALIZACAO 
                                where
                                    EMPRESA = {empresa} and
                                    CUSTO = {custo}";

            Conexao.GetInstance().ManipulasiData(query);
        }

        /// <summary>
        /// True when a row already exists for the company and cost code, read through the same
        /// column list as the list query.
        /// </summary>
        public bool VerificaBanco(int empresa, int custo)
        {
            string query = $"{GetSelectString()} WHERE EMPRESA = {empresa} and CUSTO = {custo}";

            OfiCustoIndustrializacaoModel indiModel = Conexao.GetInstance().Obter<OfiCustoIndustrializacaoModel>(query);

            return indiModel != null;
        }

        /// <summary>
        /// Lists the company's services joined to their labour description, filtered to the
        /// TIPO_REQUISICAO value fixed in the query and sorted by that description. Unlike
        /// SelRegistroCusto, it returns the configuration without calling execute.
        /// </summary>
        public SelRegistro SelRegistroServico(OfiCustoIndustrializacaoModulo pFiltro)
        {
            SelRegistro vSelReg = new SelRegistro();

            vSelReg.fChaveTipoString = false;
            vSelReg.fSeparadorCampo = ".";
            vSelReg.fSeparadorRegistro = ",";
            vSelReg.fCampoChave = "Código";
            vSelReg.Colunas = new string[] { "Código", "Modelo", "Mão-de-Obra", "Descrição" };
            vSelReg.fCommandText = $@"select 
                                                OSE.SERVICO, 
                                                OSE.MODELO_SERVICO, 
                                                OSE.MAODEOBRA,
                                                OMO.DES_RESUMIDA                          
                                          from OFI_SERVICO OSE, OFI_MAODEOBRA OMO
                                          where OSE.EMPRESA = {pFiltro.Empresa}
                                                and OSE.TIPO_REQUISICAO = 4
                                                and OMO.EMPRESA   = OSE.EMPRESA 
                                                and OMO.MAODEOBRA = OSE.MAODEOBRA 
                                                order by OMO.DES_RESUMIDA";
            vSelReg.fIndice = 0;
            vSelReg.fMultiplaEscolha = false;
            vSelReg.fSelecionados = pFiltro.Selecionados;

            return vSelReg;
        }

        /// <summary>
        /// Same single-choice setup as the service list, but over the company's cost codes with a
        /// description column, and execute is called before returning.
        /// </summary>
        public SelRegistro SelRegistroCusto(OfiCustoIndustrializacaoModulo pFiltro)
        {
            SelRegistro vSelReg = new SelRegistro();

            vSelReg.fChaveTipoString = false;
            vSelReg.fSeparadorCampo = ".";
            vSelReg.fSeparadorRegistro = ",";
            vSelReg.fCampoChave = "Código";
            vSelReg.Colunas = new string[] { "Código", "Descrição" };
            vSelReg.fCommandText = $@" select CUSTO Custo,
                                                  DES_CUSTO DesCusto
                                             from OFI_CUSTO_INDUSTRIALIZACAO
                                            where EMPRESA =  {pFiltro.Empresa}
                                         order by CUSTO";
            vSelReg.fIndice = 0;
            vSelReg.fMultiplaEscolha = false;
            vSelReg.fSelecionados = pFiltro.Selecionados;
            vSelReg.fCampoDescricao = "Descrição";
            vSelReg.execute();
            
            return vSelReg;
        }
    }
}
