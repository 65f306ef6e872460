/*
 * Manages the stored PAF records in GER_DADOS_PAF_ECF. Records are read together with the current
 * developer company data, fixed option lists are built for the architecture fields, and each
 * insert, update or delete is logged through FuncoesGerais. Reads share one column list, and its
 * aliases match the model names that the write statements bind as parameters. The developer
 * company columns are never written by Post or Put; GetDadosPAFEFC fills them on each returned
 * record from the developer company lookup instead. Put and Delete read the existing row before
 * they write, so the change log can record the prior state.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;

namespace MelveLin.Modulos.Geral.Cadastro
{
    public class GerDadosPafEcfModulo : BaseModulo
    {
        /// <summary>
        /// Used only to write the change log after Post, Put and Delete.
        /// </summary>
        private readonly MelveLin.Geral.FuncoesGerais _funcoesGerais = new MelveLin.Geral.FuncoesGerais();
        /// <summary>
        /// Source of the developer company data that GetDadosPAFEFC copies onto every returned
        /// record.
        /// </summary>
        private readonly GerEmpresaDesenvolvedoraModelo _buscaDadosEmpresa = new GerEmpresaDesenvolvedoraModelo();

        /// <summary>
        /// Each column is aliased to the same name used for the parameters in Post and Put. The
        /// text ends with a space after the table name, so callers can append "order by" or "where"
        /// directly.
        /// </summary>
        private static string GetSelectString()
        {
            return  @"select LAUDO_MD5 as laudoMD5,
                            CNPJ_EMPRESA_DESENV as CNPJEmpresaDesenv,
                            INSCR_ESTADUAL_DESENV as inscrEstadualDesenv,
                            INSCR_MUNICIPAL_DESENV as inscrMunicipalDesenv,
                            RAZAO_SOCIAL_DESENV as razaoSocialDesenv,
                            ENDERECO_DESENV as enderecoDesenv,
                            TELEFONE_DESENV as telefoneDesenv,
                            NOME_PARA_CONTATO_DESENV as nomeParaContatoDesenv,
                            NOME_COMERCIAL_PAF_ECF as nomeComercialPAFEFC,
                            VERSAO as versao,
                            PRINCIPAL_ARQUIVO_EXE as principalArquivoEXE,
                            CODIGO_MD5 as codigoMD5,
                            OUTROS_ARQ_ECE_COD_MD5 as outrosARQECECodMD5,
                            VERSAO_ER_PAF_ECF as versaoERPAFECF,
                            RELACAO_ECF_AUTORIZADOS as relacaoECFAutorizados,
                            MD5_FRENTE_CAIXA_EXE as MD5FrenteCaixaEXE,
                            UF as UF,
                            NUMERO_CREDENCIAMENTO_UF as numeroCredenciamentoUF,  
                            DATA_LAUDO as DataLaudo,
							VERSAO_PAF_NFCE as VersaoPafNFCE,
                            ARQUITETURA_IMPL_SIST_GESTAO as ArquiteturaIMPLSistGestao,
                            ARQUITETURA_IMPLANT_PAFNFCE as ArquiteturaIMPLPafNFCE,
                            NOME_BANCO_DADOS_NUVEN as NomeBancoNuven,
                            UF_PAF_ECF as UfPafEcf
                       from GER_DADOS_PAF_ECF ";
        }

        /// <summary>
        /// Reads every row of the table with no filter on empresa or revenda; those two arguments
        /// only select the revenda settings and the developer company. The returned objects are the
        /// rows just read, with their developer fields overwritten in memory and nothing written
        /// back.
        /// </summary>
        public List<GerDadosPafEcfModel> GetDadosPAFEFC(int empresa, int revenda)
        {
            var lista = new List<GerDadosPafEcfModel>();
            // Sorting by LAUDO_MD5 keeps the output order stable whichever branch below filters
            // it.
            List<GerDadosPafEcfModel> dados = DbContext.ObterLista<GerDadosPafEcfModel>(GetSelectString() + " order by LAUDO_MD5");

            // The revenda's UF and NFC-e flag decide below whether the result is restricted to the
            // PAF-NFCE record.
            var sqlbuscaREV = "SELECT UF as Uf, USA_NFCE as UsaNFCE from GER_REVENDA where EMPRESA = :Empresa and REVENDA = :Revenda";
            var dadosRev = DbContext.Obter<ValidaRevenda>(sqlbuscaREV, new { Empresa = empresa, Revenda = revenda });

            //Busca Principal
            var modeloBuscaEmpDesenv = new BuscaEmpresaDesenvolvedoraRequestModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Consolidado = "S",
                Vigencia = DateTime.Now
            };

            // Consolidado "S" and a Vigencia of the current moment ask for the developer company
            // data in force now.
            var dadosEmpDesen = _buscaDadosEmpresa.RetornaEmpresaDesenvolvedora(modeloBuscaEmpDesenv);

            // Null parts join as empty text. For example, Endereco "Rua A", Nro "10", empty
            // Complemento, Bairro "Centro", Cep "88000-000" and Cidade "Lages" give "Rua A 10
            // ,Centro, CEP:88000-000 - Lages", with two spaces where the complement is missing.
            string dadosEmpEndereco =
                dadosEmpDesen.EnderecoDesenv + " " +
                dadosEmpDesen.NroEnderecoDesenv + " " +
                dadosEmpDesen.ComplementoDesenv + " ," +
                dadosEmpDesen.BairroDesenv + ", CEP:" +
                dadosEmpDesen.CepDesenv + " - " +
                dadosEmpDesen.CidadeDesenv;

            // Only a revenda in SC with NFC-e flag 'S' takes this branch. Its result keeps just
            // the records whose laudoMD5 is exactly "PAF-NFCE", compared case-sensitively, and
            // drops all others.
            if (dadosRev.Uf == "SC" && dadosRev.UsaNFCE == 'S')
            {
                foreach (var item in dados)
                {
                    if (item.laudoMD5 == "PAF-NFCE")
                    {
                        item.CNPJEmpresaDesenv = dadosEmpDesen.CnpjEmpresaDesenv;
                        item.nomeParaContatoDesenv = dadosEmpDesen.ResponsavelTecnicoDesenv;
                        item.enderecoDesenv = dadosEmpEndereco;
                        // UF is replaced by the developer's state, so the returned UF can differ
                        // from the stored UF column that Put and Delete use as part of the key.
                        item.UF = dadosEmpDesen.UfDesenv;
                        item.razaoSocialDesenv = dadosEmpDesen.RazaoSocialDesenv;
                        item.inscrEstadualDesenv = dadosEmpDesen.InscricaoEstadualDesenv;
                        item.inscrMunicipalDesenv = dadosEmpDesen.InscricaoMunicipalDesenv;
                        item.telefoneDesenv = dadosEmpDesen.TelefoneDesenv;
                       
                        lista.Add(item);
                    }
                }
            }
            else
            {
                // Any other revenda, including one that uses NFC-e outside SC, gets every record
                // with the same developer data applied.
                foreach (var item in dados)
                {
                    item.CNPJEmpresaDesenv = dadosEmpDesen.CnpjEmpresaDesenv;
                    item.nomeParaContatoDesenv = dadosEmpDesen.ResponsavelTecnicoDesenv;
                    item.enderecoDesenv = dadosEmpEndereco;
                    item.UF = dadosEmpDesen.UfDesenv;
                    item.razaoSocialDesenv = dadosEmpDesen.RazaoSocialDesenv;
                    item.inscrEstadualDesenv = dadosEmpDesen.InscricaoEstadualDesenv;
                    item.inscrMunicipalDesenv = dadosEmpDesen.InscricaoMunicipalDesenv;
                    item.telefoneDesenv = dadosEmpDesen.TelefoneDesenv;

                    lista.Add(item);
                }
            }

            return lista;
        }
        /// <summary>
        /// Builds four options coded 1 to 4. Gestao true labels them as database locations, and
        /// false labels them as PAF-NFC-e locations, with the same codes in both lists. For
        /// example, code 4 is "Banco de dados na nuvem" in one list and "PAF-NFC-e Nuvem" in the
        /// other.
        /// </summary>
        public List<SelecionaOpcao> SelecionaArqImpl(bool Gestao)
        {
            SelecionaOpcao model = new SelecionaOpcao();
            List<SelecionaOpcao> lisSel = new List<SelecionaOpcao>();

            for (int i = 1; i <= 4; i++)
            {
                // A new instance on every pass keeps the four list entries as separate objects;
                // reusing one would leave four references to the last option.
                model = new SelecionaOpcao();

                if (Gestao == true)
                {
                    model.Codigo = i;

                    switch (i)
                    {
                        case 1:
                            model.Descricao = "Banco de dados local";
                            break;
                        case 2:
                            model.Descricao = "Banco de dados interno";
                            break;
                        case 3:
                            model.Descricao = "Banco de dados corporativo";
                            break;
                        case 4:
                            model.Descricao = "Banco de dados na nuvem";
                            break;
                    }

                    lisSel.Add(model);
                }
                else
                {
                    model.Codigo = i;

                    switch (i)
                    {
                        case 1:
                            model.Descricao = "PAF-NFC-e Local";
                            break;
                        case 2:
                            model.Descricao = "PAF-NFC-e Interno";
                            break;
                        case 3:
                            model.Descricao = "PAF-NFC-e Corporativo";
                            break;
                        case 4:
                            model.Descricao = "PAF-NFC-e Nuvem";
                            break;
                    }

                    lisSel.Add(model);
                }
            }
            
            return lisSel;
        }
        /// <summary>
        /// Inserts the registration, technical and architecture fields. The developer company
        /// columns are left out because GetDadosPAFEFC fills them when reading.
        /// </summary>
        public void Post(GerDadosPafEcfModel model)
        {
            string query = @"insert into GER_DADOS_PAF_ECF (LAUDO_MD5,
                                                          NOME_COMERCIAL_PAF_ECF,
                                                          VERSAO,
                                                          PRINCIPAL_ARQUIVO_EXE,
                                                          CODIGO_MD5,
                                                          OUTROS_ARQ_ECE_COD_MD5,
                                                          VERSAO_ER_PAF_ECF,
                                                          RELACAO_ECF_AUTORIZADOS,
                                                          MD5_FRENTE_CAIXA_EXE,
                                                          UF,
                                                          NUMERO_CREDENCIAMENTO_UF,
                                                          DATA_LAUDO,
                                                          VERSAO_PAF_NFCE,
                                                          ARQUITETURA_IMPL_SIST_GESTAO,
                                                          ARQUITETURA_IMPLANT_PAFNFCE,
                                                          NOME_BANCO_DADOS_NUVEN,
                                                          UF_PAF_ECF) 
                                                  values (:laudoMD5,
                                                          :nomeComercialPAFEFC,
                                                          :versao,
                                                          :principalArquivoEXE,
                                                          :codigoMD5,
                                                          :outrosARQECECodMD5,
                                                          :versaoERPAFECF,
                                                          :relacaoECFAutorizados,
                                                          :MD5FrenteCaixaEXE,
                                                          :UF,
                                                          :numeroCredenciamentoUF,
                                                          :DataLaudo,
                                                          :VersaoPafNFCE,
                                                          :ArquiteturaIMPLSistGestao,
                                                          :ArquiteturaIMPLPafNFCE,
                                                          :NomeBancoNuven,
                                                          :UfPafEcf)";

            DbContext.Execute(query, model);

            // Logged as action "I" under the key laudoMD5-UF, with the inserted model passed as
            // both the previous and the current object.
            _funcoesGerais.GravaLogAlteracao(1, 1, "I", "GER_DADOS_PAF_ECF", 
                model.laudoMD5 + "-" + model.UF, model, model, null);
        }
        /// <summary>
        /// The row is located by its original laudo and UF, because the update may change both
        /// LAUDO_MD5 and UF.
        /// </summary>
        public void Put(string UFOriginal, string laudoOriginal, GerDadosPafEcfModel model)
        {
            // Read before the update so the log gets the prior values; reading afterwards would
            // return the new values, or no row at all if the key changed.
            var dadossistema = DbContext.Obter<GerDadosPafEcfModel>(GetSelectString() + 
                                                                        @" where LAUDO_MD5 = :laudoOriginal and UF = :UFOriginal",
                                                                                                         new { laudoOriginal, UFOriginal });

            // The original key values are placed in the text with each single quote doubled. All
            // new values are bound from the model by name.
            string query = $@"update GER_DADOS_PAF_ECF 
                               set LAUDO_MD5 = :laudoMD5,
                                   NOME_COMERCIAL_PAF_ECF = :nomeComercialPAFEFC,
                                   VERSAO = :versao,
                                   PRINCIPAL_ARQUIVO_EXE = :principalArquivoEXE,
                                   CODIGO_MD5 = :codigoMD5,
                                   OUTROS_ARQ_ECE_COD_MD5 = :outrosARQECECodMD5,
                                   VERSAO_ER_PAF_ECF = :versaoERPAFECF,
                                   RELACAO_ECF_AUTORIZADOS = :relacaoECFAutorizados,
                                   MD5_FRENTE_CAIXA_EXE = :MD5FrenteCaixaEXE,
                                   UF = :UF,
                                   NUMERO_CREDENCIAMENTO_UF = :numeroCredenciamentoUF,
                                   DATA_LAUDO = :DataLaudo,
                                   VERSAO_PAF_NFCE = :VersaoPafNFCE,
                                   ARQUITETURA_IMPL_SIST_GESTAO = :ArquiteturaIMPLSistGestao,
                                   ARQUITETURA_IMPLANT_PAFNFCE = :ArquiteturaIMPLPafNFCE,
                                   NOME_BANCO_DADOS_NUVEN = :NomeBancoNuven,
                                   UF_PAF_ECF = :UfPafEcf
                             where LAUDO_MD5 = '{laudoOriginal?.Replace("'", "''")}' and UF = '{UFOriginal?.Replace("'", "''")}'";
            DbContext.Execute(query, model);

            // Logged as action "A" under the new key, with the row read before the update as the
            // previous object.
            _funcoesGerais.GravaLogAlteracao(1, 1, "A", "GER_DADOS_PAF_ECF", 
                model.laudoMD5 + "-" + model.UF, objAnterior: dadossistema, objAtual: model);
        }
        /// <summary>
        /// Reads the row first so that its content survives in the log after the delete.
        /// </summary>
        public void Delete(string Codigo, string UF)
        {
            var dados = DbContext.Obter<GerDadosPafEcfModel>(GetSelectString() + 
                                                                @" where LAUDO_MD5 = :Codigo and UF = :UF",
                                                                                            new {Codigo = Codigo, UF = UF});

            string query = "delete from GER_DADOS_PAF_ECF where LAUDO_MD5 ='" + Codigo?.Replace("'", "''") + "' and UF ='" + UF?.Replace("'", "''") + "'";
            DbContext.Execute(query);

            // Logged as action "E", with the deleted row passed as both the previous and the
            // current object.
            _funcoesGerais.GravaLogAlteracao(1, 1, "E", "GER_DADOS_PAF_ECF", Codigo + "-" + UF, dados, dados, null);
        }
    }
}
