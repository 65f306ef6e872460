/*
 * Serves the read side of the commission invoice screens: lookup lists, selection dialogs, a
 * third-party remittance query and the permission and button-state bundle for one invoice. Most
 * list methods pass straight through to the class's module fields. The selection methods fill a
 * SelRegistro with labels, separators and SQL, then run it with execute before returning it.
 * ObterPermissoesGerais checks its filter first, then loads the invoice header and its items and
 * derives each button flag from them and from sibling methods. Missing required input is reported
 * as a BeltaroException with code 412.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;

using MelveLin.Infra;
using MelveLin.Utils;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Geral.Modulos;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Faturamento;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Financeiro.Compartilhado;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculo.Transacoes.Saidas;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.Geral;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Requests.Faturamento;
using MelveLin.Modulos.Faturamento;

namespace MelveLin.Veiculo.Modulo.Transacoes.Saidas
{
    public partial class NotaComissaoFIModulo : BaseModulo
    {
        public List<FatViaTransporteModel> GetFatViaTransporte()
        {
            return this.fatViaTransporteModulo.GetFatViaTransporte();
        }

        /// <summary>
        /// A new GerDepartamento is built for each call from the given company and branch, and its
        /// department query supplies the list.
        /// </summary>
        public List<GerDepartamentoModel> GetDepartamento(int Empresa, int Revenda)
        {
            MelveLin.Geral.GerDepartamento gerDepartamento = new MelveLin.Geral.GerDepartamento(Empresa, Revenda);

            return gerDepartamento.SelecionaDepartamento();
        }

        public List<FatModeloNfUsofiscalResponseModel> ObterListaModeloNfUsofiscal()
        {
            return this.fatModeloNfUsofiscalModulo.ObterListaModeloNfUsofiscal();
        }

        public ObterRemessaTerceiroResponseModel ObterRemessaTerceiro(ObterRemessaTerceiroRequestModel pFiltro)
        {
            ValidationParameter(new ValidationParameterRequestModel 
            { 
                Empresa = pFiltro.Empresa, 
                Revenda = pFiltro.Revenda 
            });

            // Zero means no requisition was given, so the method stops with a 412 error before any
            // SQL runs.
            if (pFiltro.NroRequisicaoServ == 0)
            {
                throw new BeltaroException("Nenhum número requisição serviço informada!", null, 412);
            }

            // Starts from active requisitions (SITUACAO 'A') and left-joins their remittance links
            // and invoice headers. A row is kept if its series is 'DL', or the requisition has no
            // remittance of type 'E', or the header has FATOPERACAO_ORIGINAL and a status other
            // than 'F', or its status is 'F' and CSTAT is not 100. A requisition with no link row
            // still passes: the NOT EXISTS compares against NULL columns, finds nothing and is
            // true. Rows come newest DTA_PROCESSAMENTO first.
            string sql = @"SELECT 
								FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
								FMC.SERIE_NOTA_FISCAL SerieNotaFiscal,
								FMC.TIPO_TRANSACAO TipoTransacao,
								FMC.CONTADOR Contador,
								NFR.TIPO_REMESSA TipoRemessa
								FROM   OFI_REQUISICAO_SERVTERC ORS
								LEFT   JOIN OFI_NF_REMESSA_REQ_SERVTERC NFR
								ON     ORS.EMPRESA = NFR.EMPRESA  
								AND    ORS.REVENDA = NFR.REVENDA  
								AND    ORS.NRO_REQUISICAO_SERV = NFR.NRO_REQUISICAO_SERV
								LEFT   JOIN FAT_MOVIMENTO_CAPA FMC
								ON     FMC.EMPRESA = NFR.EMPRESA  
								AND    FMC.REVENDA = NFR.REVENDA  
								AND    FMC.NUMERO_NOTA_FISCAL = NFR.NUMERO_NOTA_FISCAL
								AND    FMC.SERIE_NOTA_FISCAL = NFR.SERIE_NOTA_FISCAL
								AND    FMC.TIPO_TRANSACAO = NFR.TIPO_TRANSACAO
								AND    FMC.CONTADOR = NFR.CONTADOR
								LEFT    JOIN FAT_TIPO_TRANSACAO FTT
								ON    FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
								WHERE  ORS.EMPRESA = :Empresa
								AND    ORS.REVENDA = :Revenda
								AND    ORS.NRO_REQUISICAO_SERV = :NroRequisicaoServ
								AND    ORS.SITUACAO = 'A'
								AND   (           (FMC.SERIE_NOTA_FISCAL = 'DL')
											OR    (NOT EXISTS(SELECT      1
																  FROM        OFI_NF_REMESSA_REQ_SERVTERC NFR_IN
																  WHERE       NFR_IN.EMPRESA = NFR.EMPRESA
																  AND         NFR_IN.REVENDA = NFR.REVENDA                              
																  AND         NFR_IN.NRO_REQUISICAO_SERV = NFR.NRO_REQUISICAO_SERV
																  AND         NFR_IN.TIPO_REMESSA = 'E')
												  )
											OR    (        FMC.FATOPERACAO_ORIGINAL IS NOT NULL
												   AND    FMC.STATUS <> 'F')
											OR    (        FMC.STATUS = 'F'
												   AND    FMC.CSTAT <> 100)                  
									  )
								ORDER BY FMC.DTA_PROCESSAMENTO DESC";

            // The named placeholders :Empresa, :Revenda and :NroRequisicaoServ match pFiltro's
            // property names, and pFiltro is passed with the SQL.
            return this.DbContext.Obter<ObterRemessaTerceiroResponseModel>(sql, pFiltro);
        }

        public List<ObterListaModalidadeResponseModel> ObterListaModalidade()
        {
            // The Id of each modality is its position plus one, so "Atacado" is 1 and "Nota de
            // data passada" is 15. Inserting or reordering names changes the Id of every entry
            // after that point.
            var lstModelidade = new string[] { "Atacado", "Varejo", "Garantia", "OS Interna", "Complemento ICMS", "Despesa", "Recebimento Garantia", "Garantia Fornecedor", "Descrição Livre", "Locação de Veículos", "Complemento IPI", "Nota Retroativa", "Complemento de Preço", "Nota de Débito", "Nota de data passada" };
            var retorno = new List<ObterListaModalidadeResponseModel>();
            for (int i = 0; i < lstModelidade.Count(); i++)
            {
                retorno.Add(new ObterListaModalidadeResponseModel()
                {
                    Id = i + 1,
                    Modalidade = lstModelidade[i]
                });
            }
            return retorno;
        }

        public SelRegistro SelRegistroFormularioNF(SelRegistroFormularioNFRequestModel pFiltro, bool fMultiplaEscolha = false)
        {
            SelRegistro retorno = new SelRegistro();
            // Keys are numeric. Values are joined with "." between the fields of a record and ","
            // between records.
            retorno.fChaveTipoString = false;
            retorno.fCampoChave = "Cod.";
            retorno.fCampoDescricao = "Descrição";
            retorno.fSeparadorCampo = ".";
            retorno.fSeparadorRegistro = ",";
            // Company and branch are written into the SQL text. The query lists the company's 'NF'
            // forms that are set as any of the branch's six invoice model columns (vehicles,
            // parts, workshop, entry, service, retroactive). Each OR branch repeats the
            // GER_REVENDA filter, because the two tables are joined without a join condition.
            retorno.fCommandText = $@"SELECT GF.FORMULARIO
											,GF.DES_FORMULARIO NOME
										FROM GER_FORMULARIO_CAPA GF
											,GER_REVENDA GR
										WHERE GF.EMPRESA = {pFiltro.Empresa}
											AND GF.TIPO_FORMULARIO = 'NF'
											AND (
												(
													GR.EMPRESA = {pFiltro.Empresa}
													AND GR.REVENDA = {pFiltro.Revenda}
													AND GR.MODELO_NFVEICULOS = GF.FORMULARIO
													)
												OR (
													GR.EMPRESA = {pFiltro.Empresa}
													AND GR.REVENDA = {pFiltro.Revenda}
													AND GR.MODELO_NFPECAS = GF.FORMULARIO
													)
												OR (
													GR.EMPRESA = {pFiltro.Empresa}
													AND GR.REVENDA = {pFiltro.Revenda}
													AND GR.MODELO_NFOFICINA = GF.FORMULARIO
													)
												OR (
													GR.EMPRESA = {pFiltro.Empresa}
													AND GR.REVENDA = {pFiltro.Revenda}
													AND GR.MODELO_NFENTRADA = GF.FORMULARIO
													)
												OR (
													GR.EMPRESA = {pFiltro.Empresa}
													AND GR.REVENDA = {pFiltro.Revenda}
													AND GR.MODELO_NFPRESTSERV = GF.FORMULARIO
													)
												OR (
													GR.EMPRESA = {pFiltro.Empresa}
													AND GR.REVENDA = {pFiltro.Revenda}
													AND GR.MODELO_NFRETROATIVA = GF.FORMULARIO
													)
												)";
            retorno.Colunas = new string[] { "Cod.", "Descrição" };
            // fIndice 0 and the two column labels must stay in step with the two columns the SQL
            // selects.
            retorno.fIndice = 0;
            retorno.fMultiplaEscolha = fMultiplaEscolha;
            retorno.fSelecionados = pFiltro.Selecionados;
            // execute is called last, so the query runs only after every setting above is in
            // place.
            retorno.execute();
            return retorno;
        }

        public SelRegistro SelRegistroOrigem(SelRegistroOrigemRequestModel pFiltro, bool fMultiplaEscolha = false)
        {
            SelRegistro retorno = new SelRegistro();
            retorno.fChaveTipoString = false;
            retorno.fCampoChave = "Cod.";
            retorno.fCampoDescricao = "Descrição";
            retorno.fSeparadorCampo = ".";
            retorno.fSeparadorRegistro = ",";

            // Branches that do not use accounting get their origin SQL from
            // SqlNaoUsaContabilidadeInterna. The rest list each origin once, taken from cross
            // references of type 'ND', sorted by description.
            if (new MelveLin.Geral.Modulos.GerRevendaModulo().NaoUsaContabilidade(pFiltro.Empresa, pFiltro.Revenda))
            {
                retorno.fCommandText = SqlNaoUsaContabilidadeInterna(pFiltro.Empresa, pFiltro.Revenda);
            }
            else
            {
                retorno.fCommandText = $@"SELECT DISTINCT (o.origem)
												,o.des_origem 
											FROM fin_origem o
												,fin_refcruzada r
											WHERE r.empresa = {pFiltro.Empresa}
												AND r.revenda = {pFiltro.Revenda}
												AND r.tipo = 'ND'
												AND r.empresa = o.empresa
												AND r.revenda = o.revenda
												AND r.origem = o.origem
											ORDER BY o.des_origem";
            }

            retorno.Colunas = new string[] { "Cod.", "Descrição" };
            retorno.fIndice = 0;
            retorno.fMultiplaEscolha = fMultiplaEscolha;
            retorno.fSelecionados = pFiltro.Selecionados;
            retorno.execute();
            return retorno;
        }

        public List<ComboGerMotivo> ObterListaMotivo(Int32 Empresa, Int32 Revenda)
        {
            // The third argument is null, so only company and branch are passed to the motive
            // lookup.
            return this.gerMotivoModulo.RetornaListaGerMotivo(Empresa, Revenda, null);
        }

        public List<FatMovimentoDescLivreModel> ObterListaItensNanotaFiscal(FatMovimentoDescLivreBaseModel pFiltro)
        {
            return this.fatMovimentoDescLivreModulo.ObterListaItensNaNotaFiscal(pFiltro);
        }

        public ObterItensNaNotaFiscalResponseModel ObterItensNaNotaFiscal(FatMovimentoDescLivreBaseModel pFiltro)
        {
            return this.fatMovimentoDescLivreModulo.ObterItensNaNotaFiscal(pFiltro);
        }

        public List<FatCodfiscalOperacaoCombo> GetCodfiscalOperacao(int empresa, int revenda)
        {
            return this.fatCodfiscalOperacaoModulo.GetCodfiscalOperacao(empresa, revenda);
        }

        public SelRegistro SelRegistroCodigoPagtoReinfIRPCC(SelRegistroCodigoPagtoReinfIRPCCRequestModel pFiltro, bool multiplaEscolha = false)
        {
            return this.fatCodigoPagtoReinfModulo.SelRegistroCodigoPagtoReinfIRPCC(pFiltro, multiplaEscolha);
        }

        public SelRegistro SelRegistroVendedor(FatVendedorSelRegistro pFiltro, bool multiplaEscolha = false)
        {
            return this.fatVendedorModulo.SelRegistroVendedor(pFiltro, multiplaEscolha);
        }

        public List<GetFatTipoTransacaoResponseModel> ObterListaTransacoes(GetFatTipoTransacaoRequestModel pFiltro)
        {
            return this.fatTipoTransacao.GetFatTipoTransacao(pFiltro);
        }

        public void AtualizaDadosVeiRetorno(AtualizaDadosVeiRetornoRequestModel pFiltro)
        {
            // The invoice key is cleared from the vehicle return first and only then passed to
            // AlterarVeiRetorno. Both requests carry the same six key fields, so changing one
            // request usually means changing the other.
            this.veiRetornoModulo.LimpaNotaFiscalVeiRetorno(new LimpaNotaFiscalVeiRetornoRequestModel
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                Contador = pFiltro.Contador,
                NumeroNotaFiscal = pFiltro.NumeroNotaFiscal,
                SerieNotaFiscal = pFiltro.SerieNotaFiscal,
                TipoTransacao = pFiltro.TipoTransacao
            });

            this.veiRetornoModulo.AlterarVeiRetorno(new AlterarVeiRetornoRequestModel
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                Contador = pFiltro.Contador,
                NumeroNotaFiscal = pFiltro.NumeroNotaFiscal,
                SerieNotaFiscal = pFiltro.SerieNotaFiscal,
                TipoTransacao = pFiltro.TipoTransacao
            });
        }

        public ObterPermissoesGeraisResponseModel ObterPermissoesGerais(ObterPermissoesGeraisRequestModel pFiltro)
        {
            // Unlike ObterRemessaTerceiro, this check also covers the counter and the user.
            ValidationParameter(new ValidationParameterRequestModel
            {
                Contador = pFiltro.Contador,
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                Usuario = pFiltro.Usuario
            });

            // Series and transaction type are checked here because the detail and item lookups
            // below both need them.
            if (String.IsNullOrWhiteSpace(pFiltro.SerieNotaFiscal))
            {
                throw new BeltaroException(NotaComissaoFIModulo.strSerieNotaFiscal, null, 412);
            }

            if (String.IsNullOrWhiteSpace(pFiltro.TipoTransacao))
            {
                throw new BeltaroException(NotaComissaoFIModulo.strTipoTransacao, null, 412);
            }

            ObterPermissoesGeraisResponseModel retorno = new ObterPermissoesGeraisResponseModel();

            // The user's functions are looked up only for this fixed set of six codes.
            retorno.FuncoesUsuario = MelveLin.Geral.Modulos.Cadastro.Usuarios.UsuariosModulo.ObterListaFuncoes(pFiltro.Usuario, new int[] { 45, 427, 477, 667, 693, 914 });

            // The header is loaded once and reused for the payment-condition button state.
            var FatMovimentoCapa = this.DetalheNotasFiscaisComissaoFI(new DetalheNotasFiscaisComissaoFIRequestModel
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                Contador = pFiltro.Contador,
                NumeroNotaFiscal = (int)pFiltro.NumeroNotaFiscal,
                SerieNotaFiscal = pFiltro.SerieNotaFiscal,
                TipoTransacao = pFiltro.TipoTransacao,
            });

            // The item lookup may return null. The ?. below turns that into "not 'N'", which
            // leaves the totalize button disabled.
            var obterItensNaNotaFiscal = this.fatMovimentoDescLivreModulo.ObterItensNaNotaFiscal(new FatMovimentoDescLivreBaseModel
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                NumeroNotaFiscal = pFiltro.NumeroNotaFiscal,
                SerieNotaFiscal = pFiltro.SerieNotaFiscal,
                TipoTransacao = pFiltro.TipoTransacao,
                Contador = pFiltro.Contador,
            });

            // Each flag is computed as the initializer runs. The import flag uses a conditional,
            // so the remittance query is called only when VendaAOrdem is "S" and Fornecedor is
            // above zero; otherwise the flag is false without a query.
            retorno.Configuracao = new ConfigManutencao
            {
                SubtituicaoMarca = this.BuscaTextoSubtituicaoMarca(new BuscaTextoSubtituicaoMarcaRequestModel
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda
                }),
                btnTotalizaHabilita = obterItensNaNotaFiscal?.Calculado == "N" ? true : false,
                btnCondPagtoHabilita = this.HabilitaBtnCondPagto(pFiltro, obterItensNaNotaFiscal, FatMovimentoCapa),
                btnConsolidaHabilita = this.TemCaixaBanco(pFiltro.Empresa, pFiltro.Revenda, pFiltro.FatOperacao.ToString()),
                btnImportarHabilita = pFiltro.VendaAOrdem.ToString() == "S" && pFiltro.Fornecedor > 0
                    ? this.ObterRemessaTerceiro(new ObterRemessaTerceiroRequestModel
                    {
                        Empresa = pFiltro.Empresa,
                        Revenda = pFiltro.Revenda,
                        NroRequisicaoServ = 0

                    }) != null : false, 
            };

            // NotaDataPassada gets retorno by ref after Configuracao is filled, so it can change
            // the finished result using the modality answer.
            this.NotaDataPassada(pFiltro.Empresa, pFiltro.Revenda, pFiltro.PerguntaOkModalidade, ref retorno);

            return retorno;
        }
    }
}
