using AspNetCore.Reporting;
using MelveLin.DTO;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Faturamento.EFDReinf;
using MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000;
using MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4020;
using MelveLin.DTO.Responses;
using MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4020;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace MelveLin.Faturamento.Modulo.EFDReinf.EvtSerie4000.Evt4020
{
    /*
     Descrição: Evento que retorna as informações de valores para o montador de dados do EFD-Reinf.
     */
    public partial class FatEfdReinfEvtPgtoCredPJModulo : BaseModulo, IFatEFDReinfModulo
    {
        #region Metodos privados

        /// <summary>
        /// Método para montar o objeto de parâmetros para busca de InfoPgto, o qual contém a lista de IdePgto, as notas, séries, naturezas de rendimento e IDs de pagamento.
        /// </summary>
        /// <param name="natureza">A natureza do rendimento.</param>
        /// <param name="listaIdePgto">A lista de objetos SelectIdePgto contendo os dados dos IdePgto.</param>
        /// <returns>Um objeto FatEfdReinfParamInfoPgto contendo a lista de IdePgto filtrada e as informações relacionadas.</returns>
        private static FatEfdReinfParamInfoPgto MontarParamInfoPgto(string natureza, List<SelectIdePgto> listaIdePgto)
        {
            FatEfdReinfParamInfoPgto infoParam = new FatEfdReinfParamInfoPgto
            {
                NovaListaIdePgto = listaIdePgto.Where(x => x.NatRend.Equals(natureza)).Distinct().Select(x => new FatEfdReinfBuscaInfoPgto
                {
                    NroNfse = x.NroNfse,
                    SerieNfse = x.SerieNfse,
                    NatRend = x.NatRend,
                    Id_IdePgto = x.Id_IdePgto,
                    Observ = x.Observ
                }).ToList()
            };

            // Values are joined with "','" so the string can sit between outer quotes in an SQL IN
            // list. For example, notes 10 and 11 give 10','11. An empty list gives an empty
            // string.
            infoParam.Notas = string.Join("','", infoParam.NovaListaIdePgto.Select(x => x.NroNfse).Distinct());
            infoParam.Series = string.Join("','", infoParam.NovaListaIdePgto.Select(x => x.SerieNfse).Distinct());
            // Unlike the other lists, this one takes the natures from every row, not only the rows
            // of the given nature.
            infoParam.NaturezasRends = string.Join("','", listaIdePgto.Select(x => x.NatRend).Distinct());
            infoParam.IdsPgtos = string.Join("','", infoParam.NovaListaIdePgto.Select(x => x.Id_IdePgto).Distinct());

            return infoParam;
        }

        /// <summary>
        /// Método responsável por construir os objetos IdePgto necessários para o evento R-4020-PagtosDivs.
        /// </summary>
        /// <param name="cnpjBenef">O CNPJ do beneficiário do pagamento.</param>
        /// <param name="iD">O identificador único da solicitação.</param>
        /// <param name="nrInscEstab">O número de inscrição do estabelecimento.</param>
        /// <param name="requestId">O identificador da solicitação de envio ao DMS Nuvem.</param>
        /// <param name="retornoParametrosIniciais">Os parâmetros iniciais para o montador do evento R-4020-PagtosDivs.</param>
        private List<IdePgto> ObterListaIdePgto(string cnpjBenef, string iD, string nrInscEstab, string requestId, ParametrosIniciais retornoParametrosIniciais, string codFornecedor)
        {
            // The central SQL is stored on the instance before any query in this method is built.
            sql_central = MontarSqlCentral(iD, retornoParametrosIniciais.DataInicial, retornoParametrosIniciais.DataFinal, retornoParametrosIniciais.CnpjEmpresas, retornoParametrosIniciais.DataPeriodo, codFornecedor);
            // Without a request id, the solicitation id is used in its place for both the query
            // and every InfoPgto lookup below.
            if (!string.IsNullOrWhiteSpace(iD) && string.IsNullOrWhiteSpace(requestId))
            {
                requestId = iD;
            }

            List<IdePgto> novoListaIdePgto = new List<IdePgto>();
            List<SelectIdePgto> listaIdePgto = DbContext.ObterLista<SelectIdePgto>(MontarSqlEFDIdePgto(iD), new
            {
                ID = iD,
                REQUESTID = requestId,
                CNPJBENEF = cnpjBenef,
                NRINSCESTAB = nrInscEstab,
                PARAM = retornoParametrosIniciais
            });

            IEnumerable<string> naturezasDeRendimento = listaIdePgto.Select(x => x.NatRend).Distinct();

            // Rows are grouped into one IdePgto per distinct nature of income.
            foreach (string natureza in naturezasDeRendimento)
            {
                FatEfdReinfParamInfoPgto objParam = MontarParamInfoPgto(natureza, listaIdePgto);

                List<InfoPgto> novaListaInfoPgto = ObterListaInfoPgto(cnpjBenef, nrInscEstab, objParam, requestId, retornoParametrosIniciais.DataPeriodo);

                novoListaIdePgto.Add(new IdePgto
                {
                    NatRend = natureza,
                    Observ = objParam.NovaListaIdePgto.FirstOrDefault(x => (!string.IsNullOrWhiteSpace(x.NatRend) && !string.IsNullOrWhiteSpace(natureza) && x.NatRend.Equals(natureza)))?.Observ,
                    InfoPgto = novaListaInfoPgto
                });
            }
            return novoListaIdePgto;
        }

        /// <summary>
        /// Método responsável por construir os objetos IdePgto necessários para o evento R-4020-PagtosDivs.
        /// </summary>
        /// <param name="iD">O identificador único da solicitação.</param>
        /// <param name="cnpjBenef">O CNPJ do beneficiário do pagamento.</param>
        /// <param name="requestId">O identificador da solicitação de envio ao DMS Nuvem.</param>
        private List<IdePgto> ObterListaIdePgtoEnvio(string iD, string cnpjBenef, string requestId)
        {
            List<IdePgto> novaListaIdePgto = new List<IdePgto>();
            var listaIdePgtoEnvio = DbContext.ObterLista<SelectIdePgto>(MontarSqlEFDIdePgtoEnvio(iD), new
            {
                ID = iD,
                REQUESTID = requestId
            });
            // Unlike the grouping path, each stored row becomes its own IdePgto, and requestId is
            // used exactly as given.
            foreach (var ideEnvio in listaIdePgtoEnvio)
            {
                List<InfoPgto> novaListaInfoPgtoEnvio = ObterListaInfoPgtoEnvio(ideEnvio.Id_IdePgto, cnpjBenef, ideEnvio.NatRend, requestId);
                var idePgto = new IdePgto
                {
                    NatRend = ideEnvio.NatRend,
                    Observ = ideEnvio.Observ,
                    InfoPgto = novaListaInfoPgtoEnvio
                };
                novaListaIdePgto.Add(idePgto);
            }
            return novaListaIdePgto;
        }

        /// <summary>
        /// Retorna a query SQL para buscar as retenções (IR, PIS, COFINS e CSLL) de uma determinada NFS-e.
        /// </summary>
        /// <param name="nroNfse">Número da NFS-e.</param>
        /// <param name="serieNfse">Série da NFS-e.</param>
        /// <returns>Retorna a query SQL de busca das retenções de IR, PIS, COFINS e CSLL.</returns>
        private string ObterQueryRetencoes(string nroNfse, string serieNfse)
        {
            // The numeric type name depends on the database in use. Every value is cast to 15
            // digits with 2 decimals, and a missing InfoPgto id reads as 0.
            string queryRetencoes = $@"select cast(EINF.VLRBRUTO as {FatEfdReinfUtils.RetonarTipoDeDadoNumerico(BancoDeDados)}(15,2)) as VlrBruto,
                             cast(EINF.VLRBASEIR as {FatEfdReinfUtils.RetonarTipoDeDadoNumerico(BancoDeDados)}(15,2)) as VlrBaseIr,
                             cast(EINF.VLRIR as {FatEfdReinfUtils.RetonarTipoDeDadoNumerico(BancoDeDados)}(15,2)) as VlrIr,
                             cast(EINF.VLRBASEAGREG as {FatEfdReinfUtils.RetonarTipoDeDadoNumerico(BancoDeDados)}(15,2)) as VlrBaseAgreg,
                             cast(EINF.VLRAGREG as {FatEfdReinfUtils.RetonarTipoDeDadoNumerico(BancoDeDados)}(15,2)) as VlrAgreg,
                             cast(EINF.VLRBASECSLL as {FatEfdReinfUtils.RetonarTipoDeDadoNumerico(BancoDeDados)}(15,2)) as VlrBaseCsll,
                             cast(EINF.VLRCSLL as {FatEfdReinfUtils.RetonarTipoDeDadoNumerico(BancoDeDados)}(15,2)) as VlrCsll,
                             cast(EINF.VLRBASECOFINS as {FatEfdReinfUtils.RetonarTipoDeDadoNumerico(BancoDeDados)}(15,2)) as VlrBaseCofins,
                             cast(EINF.VLRCOFINS as {FatEfdReinfUtils.RetonarTipoDeDadoNumerico(BancoDeDados)}(15,2)) as VlrCofins,
                             cast(EINF.VLRBASEPP as {FatEfdReinfUtils.RetonarTipoDeDadoNumerico(BancoDeDados)}(15,2)) as VlrBasePP,
                             cast(EINF.VLRPP as {FatEfdReinfUtils.RetonarTipoDeDadoNumerico(BancoDeDados)}(15,2)) as VlrPP,
	                         COALESCE(EINF.ID_INFOPGTO, 0) as IdInfoPgto
                          from EFD_INFOPGTO EINF
                         where EINF.ID_IDEPGTO = :ID_IDEPGTO";
            // Without an invoice number, every row of the IdePgto is returned. Otherwise only the
            // rows of that invoice and series are returned.
            if (!string.IsNullOrWhiteSpace(nroNfse))
            {
                queryRetencoes = queryRetencoes + 
                        @"  and EINF.NRONFSE = :NROINTEGRACAO
                            and EINF.SERIENFSE = :SERIE";
            }
            GravarLog.GravarLogSQLeJSON(queryRetencoes, "05-ObterQueryRetencoes", null);
            return queryRetencoes;
        }

        /// <summary>
        /// Método para filtrar a lista de retenções, retornando a primeira retenção que não corresponda a outro pagamento.
        /// </summary>
        /// <param name="retencoes">Lista de retenções a serem filtradas.</param>
        /// <returns>Retorna a primeira retenção que não corresponda a outro pagamento, ou a primeira retenção da lista caso não haja correspondência.</returns>
        private Retencoes FiltrarListaRetencoes(List<Retencoes> retencoes)
        {
            for (int i = 0; i < retencoes.Count; i++)
            {
                var existeIdInfoPgto = false;
                var IdInfoPgto = retencoes[i].IdInfoPgto;

                foreach (var idInfoPgtoLista in ListaIdInfoPgto)
                {
                    if (IdInfoPgto.Equals(idInfoPgtoLista))
                    {
                        existeIdInfoPgto = true;
                    }
                    if (existeIdInfoPgto)
                    {
                        break;
                    }
                }

                if (!existeIdInfoPgto)
                {
                    // ListaIdInfoPgto lives on the instance and persists across calls. Recording
                    // the id here makes the next call with the same rows pick the next unused one.
                    ListaIdInfoPgto.Add(IdInfoPgto);
                    return retencoes[i];
                }
            }
            // If every id has already been used, the first row is reused. The list must not be
            // empty, which ObterRetencao ensures by checking Count first.
            return retencoes[0];            
        }

        /// <summary>
        /// Método para obter a retenção de um InfoPgto, buscando na tabela EFD_INFOPGTO. 
        /// Se a busca falhar, retorna a retenção atual.
        /// </summary>
        /// <param name="regInfoPgto">Registro do InfoPgto a ser buscado.</param>
        /// <param name="retencoes">Lista atual de retenções.</param>
        /// <returns>Retorna a retenção obtida.</returns>
        private Retencoes ObterRetencao(SelectInfoPgto regInfoPgto, Retencoes retencoes)
        {
            // Records with no stored InfoPgto (blank or "0") keep the values passed in.
            if (string.IsNullOrWhiteSpace(regInfoPgto.Id_InfoPgto) || regInfoPgto.Id_InfoPgto.Equals("0"))
            {
                return retencoes;
            }

            // A lookup happens only once ListaIdInfoPgto already holds an entry. This method never
            // seeds an empty or null list.
            if (ListaIdInfoPgto == null || ListaIdInfoPgto.Count <= 0)
            {
                return retencoes;
            }            

            var _listaRetencoes = DbContext.ObterLista<Retencoes>(ObterQueryRetencoes(regInfoPgto.NroNfse, regInfoPgto.SerieNfse), new
            {
                ID_IDEPGTO = regInfoPgto.IdIdePgto,
                NROINTEGRACAO = regInfoPgto.NroNfse,
                SERIE = regInfoPgto.SerieNfse
            });

            GravarLog.GravarLogSQLeJSON(ObterQueryRetencoes(regInfoPgto.NroNfse, regInfoPgto.SerieNfse), "01-ObterQueryRetencoes, [IdIdePgto: " + regInfoPgto.IdIdePgto + "]", null);

            // Only a non-empty list reaches FiltrarListaRetencoes, which indexes the first row.
            if (_listaRetencoes.Count > 0)
            {
                return FiltrarListaRetencoes(_listaRetencoes);                
            }
            // When the table has no rows for this IdePgto, the current id is still recorded so
            // later FiltrarListaRetencoes calls skip it.
            ListaIdInfoPgto.Add(retencoes.IdInfoPgto);
            return retencoes;
        }

        /// <summary>
        /// Método para obter os valores de IR e PCC de um infoPgto específico.
        /// </summary>
        /// <param name="regInfoPgto">Registro do InfoPgto a ser buscado.</param>
        /// <param name="valores">Objeto contendo os valores de IR e PCC das nfses associadas ao pagamento.</param>
        /// <param name="vlrBaseIr">Valor bruto da base de cálculo do IR, caso seja maior que 0, caso contrário, utiliza o valor bruto do pagamento.</param>
        private Retencoes ObterValoresPCCSeAgregado(SelectInfoPgto regInfoPgto, FatEfdReinfValorIrPcc valores, decimal vlrBaseIr)
        {
            Retencoes retencoes = new Retencoes();
            // "I" reports CSLL, COFINS and PIS separately and leaves the aggregated fields at
            // zero. Any other value reports their sum as one aggregated amount, using the COFINS
            // base. IR is scaled only by the IR share, never by the paid share. Math.Round rounds
            // halves to even.
            if (regInfoPgto.AgregarPcc.Equals("I"))
            {
                retencoes.VlrBaseIR = Math.Round(vlrBaseIr * valores.PercParcelaIr, 2).ToString();
                retencoes.VlrIR = Math.Round(regInfoPgto.VlrImpostoRenda * valores.PercParcelaIr, 2).ToString();

                retencoes.VlrBaseAgreg = "0.00";
                retencoes.VlrAgreg = "0.00";
                retencoes.VlrBaseCSLL = Math.Round(regInfoPgto.VlrBaseCsll * valores.PercParcelaPcc * valores.PercParcelaPago, 2).ToString();
                retencoes.VlrCSLL = Math.Round(regInfoPgto.VlrCsll * valores.PercParcelaPcc * valores.PercParcelaPago, 2).ToString();
                retencoes.VlrBaseCofins = Math.Round(regInfoPgto.VlrBaseCofins * valores.PercParcelaPcc * valores.PercParcelaPago, 2).ToString();
                retencoes.VlrCofins = Math.Round(regInfoPgto.VlrCofins * valores.PercParcelaPcc * valores.PercParcelaPago, 2).ToString();
                retencoes.VlrBasePP = Math.Round(regInfoPgto.VlrBasePis * valores.PercParcelaPcc * valores.PercParcelaPago, 2).ToString();
                retencoes.VlrPP = Math.Round(regInfoPgto.VlrPis * valores.PercParcelaPcc * valores.PercParcelaPago, 2).ToString();
                retencoes.IdInfoPgto = regInfoPgto.Id_InfoPgto;
            }
            else
            {
                retencoes.VlrBaseIR = Math.Round(vlrBaseIr * valores.PercParcelaIr, 2).ToString();
                retencoes.VlrIR = Math.Round(regInfoPgto.VlrImpostoRenda * valores.PercParcelaIr, 2).ToString();

                retencoes.VlrBaseAgreg = Math.Round(regInfoPgto.VlrBaseCofins * valores.PercParcelaPcc * valores.PercParcelaPago, 2).ToString();
                // With COFINS 30, CSLL 10, PIS 6.50, a PCC share of 0.5 and a paid share of 0.8,
                // this gives 46.50 × 0.4 = 18.60.
                retencoes.VlrAgreg = Math.Round((regInfoPgto.VlrCofins + regInfoPgto.VlrCsll + regInfoPgto.VlrPis) * valores.PercParcelaPcc * valores.PercParcelaPago, 2).ToString();
                retencoes.VlrBaseCSLL = "0.00";
                retencoes.VlrCSLL = "0.00";
                retencoes.VlrBaseCofins = "0.00";
                retencoes.VlrCofins = "0.00";
                retencoes.VlrBasePP = "0.00";
                retencoes.VlrPP = "0.00";
                retencoes.IdInfoPgto = regInfoPgto.Id_InfoPgto;
            }
            return retencoes;
        }

        /// <summary>
        /// Método para montar as informações de retenções (IR, PIS, COFINS e CSLL) de uma determinada NFS-e.
        /// </summary>
        /// <param name="regInfoPgto">Registro do InfoPgto a ser buscado.</param>
        /// <param name="valores">Objeto contendo os valores de IR e PCC das nfses associadas ao pagamento.</param>
        /// <returns>Retorna o objeto Retencoes com as informações de IR, PIS, COFINS e CSLL montadas.</returns>
        private Retencoes MontarRetencoes(SelectInfoPgto regInfoPgto, FatEfdReinfValorIrPcc valores)
        {
            Retencoes retencoes;
            // The IR base falls back to the gross value unless a positive IR base is set.
            decimal vlrBaseIr = regInfoPgto.VlrBruto;
            if (!string.IsNullOrWhiteSpace(regInfoPgto.VlrBaseIr.ToString()) && regInfoPgto.VlrBaseIr > 0)
            {
                vlrBaseIr = regInfoPgto.VlrBaseIr;
            }
            // A blank or "0" id means no stored InfoPgto, so the split is computed in memory.
            // Otherwise the SQL applies the same shares to the stored values.
            if (string.IsNullOrWhiteSpace(regInfoPgto.Id_InfoPgto) || regInfoPgto.Id_InfoPgto.Equals("0"))
            {
                retencoes = ObterValoresPCCSeAgregado(regInfoPgto, valores, vlrBaseIr);                
            }
            else
            {
                retencoes = DbContext.Obter<Retencoes>(MontarSqlEFDRetencoes(), new
                {
                    EMPRESA = regInfoPgto.Empresa,
                    REVENDA = regInfoPgto.Revenda,
                    NROINTEGRACAO = regInfoPgto.NroNfse,
                    SERIE = regInfoPgto.SerieNfse,
                    TRANSACAO = regInfoPgto.Transacao,
                    CONTADOR = regInfoPgto.Contador,
                    ID_INFOPGTO = regInfoPgto.Id_InfoPgto,
                    PERCIR = valores.PercParcelaIr,
                    PERCPCC = valores.PercParcelaPcc,
                    VLRBRUTO = valores.ValorBruto,
                    PERCLIQ = valores.PercParcelaPago,
                });
            }

            GravarLog.GravarLogSQLeJSON(string.Format($"RegInfoPgto: {regInfoPgto}, ValoresIrPcc: {valores}"), "ParametrosMontarRetencoes", null);
            
            // This step may replace the values computed above with a stored EFD_INFOPGTO row. The
            // "F" origin check below runs after it, so that override wins.
            retencoes = ObterRetencao(regInfoPgto, retencoes);
            // For origin "F" the stored EFD_INFOPGTO row is read directly, discarding everything
            // computed or filtered above.
            if (!string.IsNullOrWhiteSpace(regInfoPgto.OrigemInfo) && regInfoPgto.OrigemInfo.ToUpper().Equals("F"))
            {
                retencoes = DbContext.Obter<Retencoes>(ObterQueryRetencoes(regInfoPgto.NroNfse, regInfoPgto.SerieNfse), new { ID_IDEPGTO = regInfoPgto.IdIdePgto, NROINTEGRACAO = regInfoPgto.NroNfse, SERIE = regInfoPgto.SerieNfse });
            }
            return RetornarRetencoes(retencoes);
        }

        /// <summary>
        /// Método para montar as informações de retenções (IR, PIS, COFINS e CSLL) de uma determinada NFS-e.
        /// </summary>
        /// <param name="regInfoPgto">Registro do InfoPgto a ser buscado.</param>
        /// <returns>Retorna o objeto Retencoes com as informações de IR, PIS, COFINS e CSLL montadas.</returns>
        private Retencoes MontarRetencoesEnvio(SelectInfoPgto regInfoPgto)
        {
            // Values are read back by InfoPgto id only, with no share or rounding applied here.
            Retencoes retencoes = DbContext.Obter<Retencoes>(MontarSqlEFDRetencoesEnvio(regInfoPgto.Id_InfoPgto), new { ID_INFOPGTO = regInfoPgto.Id_InfoPgto});
            return RetornarRetencoes(retencoes);
        }

        /// <summary>
        /// Método para escolher o valor bruto que será usado para o pagamento.
        /// </summary>
        /// <param name="idInfoPgto">Id do registro do infoPgto que será usado no pagamento.</param>
        /// <param name="valorBrutoInfoPgto">Valor bruto do registro do infoPgto que será usado no pagamento.</param>
        /// <param name="retencoes">Objeto contendo os valores de IR e PCC associados ao pagamento, se o idInfoPgto for válido, o valor bruto do pagamento será o mesmo que os impostos.</param>
        /// <returns>Retorna a string do valor bruto a ser usado no pagamento.</returns>
        private static string ObterValorBruto(string idInfoPgto, string valorBrutoInfoPgto, Retencoes retencoes)
        {
            string vlrBruto = string.Empty;
            // With no retentions, the fallback is an empty string, which can be returned when the
            // preferred value is not above zero.
            if (retencoes != null)
            {
                vlrBruto = retencoes.VlrBruto;
            }
            // Without a stored InfoPgto the record's own gross value is preferred. With one, the
            // stored gross value is preferred. Each falls back to the other when it is not above
            // zero. For example, id "0", record "0.00" and stored "150.00" give "150.00".
            if (string.IsNullOrWhiteSpace(idInfoPgto) || idInfoPgto.Equals("0"))
            {
                return RetornarValorMonetarioDiferenteDeZero(valorBrutoInfoPgto, vlrBruto);                
            }
            return RetornarValorMonetarioDiferenteDeZero(vlrBruto, valorBrutoInfoPgto);
        }

        /// <summary>
        /// Método para retornar o valor em string do valor monetário informado, caso o valor seja maior que 0.
        /// </summary>
        /// <param name="primeiroValor">Primeiro valor monetário a ser verificado.</param>
        /// <param name="segundoValor">Segundo valor monetário a ser verificado.</param>
        /// <returns>Retorna o primeiro valor caso seja maior que zero, caso contrário retorna o segundo valor.</returns>
        private static string RetornarValorMonetarioDiferenteDeZero(string primeiroValor, string segundoValor)
        {
            // Negative values also fall through to the second value.
            return primeiroValor.ToDecimal() > 0.0M ? primeiroValor : segundoValor;
        }

        /// <summary>
        /// Montar as informações de pagamento e retenções, juntando-os em um objeto InfoPgto.
        /// </summary>
        /// <param name="regInfoPgto">Registro do InfoPgto a ser buscado.</param>
        /// <param name="natRend">Natureza do rendimento vinda do IdePgto.</param>
        /// <param name="cnpjBenef">Cnpj do benificiário vindo da central.</param>
        /// <param name="requestId">RequestId da transmissão.</param>
        /// <param name="valores">Objeto contendo os valores de IR e PCC associados ao pagamento.</param>
        /// <returns>Retorna o objeto InfoPgto contendo as informações de pagamento e retenções.</returns>
        private InfoPgto MontarListasFilhasDeInfoPgto(SelectInfoPgto regInfoPgto, string natRend, string cnpjBenef, string requestId, FatEfdReinfValorIrPcc valores)
        {            
            Retencoes retencoes = MontarRetencoes(regInfoPgto, valores);

            return MontarInfoPgto(regInfoPgto, natRend, cnpjBenef, requestId, retencoes);
        }

        /// <summary>
        /// Montar as informações de pagamento e retenções para o envio, juntando-os em um objeto InfoPgto.
        /// </summary>
        /// <param name="regInfoPgto">Registro do InfoPgto a ser buscado.</param>
        /// <param name="natRend">Natureza do rendimento vinda do IdePgto.</param>
        /// <param name="cnpjBenef">Cnpj do benificiário vindo da central.</param>
        /// <param name="requestId">RequestId da transmissão.</param>
        /// <returns>Retorna o objeto InfoPgto contendo as informações de pagamento e retenções.</returns>
        private InfoPgto MontarListasFilhasDeInfoPgtoEnvio(SelectInfoPgto regInfoPgto, string natRend, string cnpjBenef, string requestId)
        {
            Retencoes retencoes = MontarRetencoesEnvio(regInfoPgto);

            return MontarInfoPgto(regInfoPgto, natRend, cnpjBenef, requestId, retencoes);
        }

        /// <summary>
        /// Método para obter objeto que contém os valores de IR e PCC sem re-atualizar o registro de InfoPgto.
        /// </summary>
        /// <param name="valores">Objeto que será atualizado.</param>
        /// <param name="regInfoPgto">Registro do InfoPgto a ser buscado.</param>
        private static FatEfdReinfValorIrPcc ObterValorIrPccSemOrigemAtualizada(FatEfdReinfValorIrPcc valores, SelectInfoPgto regInfoPgto)
        {
            decimal vlrTotalParcelas = regInfoPgto.VlrTotalParcelas;
            decimal vlrParcela = regInfoPgto.VlrParcela;
            // PCC is added back into the instalment total only when the expense invoice is not net
            // ("N") and instalments plus PCC stay below the gross. In that case the first
            // instalment ("1" or "01") is widened to the whole adjusted total.
            if (!string.IsNullOrWhiteSpace(regInfoPgto.NfDespesaValLiquido) && regInfoPgto.NfDespesaValLiquido.Equals("N") && regInfoPgto.VlrTotalParcelas + regInfoPgto.VlrTotalPcc < regInfoPgto.VlrBruto)
            {
                if (vlrTotalParcelas + regInfoPgto.VlrTotalPcc <= regInfoPgto.VlrBruto)
                {
                    vlrTotalParcelas += regInfoPgto.VlrTotalPcc;
                }
                if (!string.IsNullOrWhiteSpace(regInfoPgto.NroParcela))
                {
                    if (regInfoPgto.NroParcela.Equals("1") || regInfoPgto.NroParcela.Equals("01"))
                    {
                        vlrParcela = vlrTotalParcelas;
                    }
                }
            }
            // When the paid value or the instalment is zero, the shares and gross value are left
            // as they came in.
            if (regInfoPgto.VlrPago != 0 && regInfoPgto.VlrParcela != 0)
            {
                // On this path the paid share divides by the record's own instalment, while the
                // PCC share divides the adjusted instalment by the adjusted total. With an
                // instalment of 450 out of 900, PCC of 100 and a gross of 1000, instalment 1 gets
                // 1000/1000 = 1 and instalment 2 gets 450/1000 = 0.45. A zero total throws
                // DivideByZeroException.
                valores.PercParcelaPago = regInfoPgto.VlrPago / regInfoPgto.VlrParcela;
                valores.PercParcelaPcc = vlrParcela / vlrTotalParcelas;
                valores.ValorBruto = Math.Round(regInfoPgto.VlrBruto * valores.PercParcelaPcc * valores.PercParcelaPago, 2);
            }
            return valores;
        }

        /// <summary>
        /// Método para obter objeto que contém os valores de IR e PCC quando é pagamento agregado.
        /// </summary>
        /// <param name="valores">Objeto que será atualizado.</param>
        /// <param name="regInfoPgto">Registro do InfoPgto a ser buscado.</param>
        private FatEfdReinfValorIrPcc ObterPcc(SelectInfoPgto regInfoPgto, FatEfdReinfValorIrPcc valores)
        {
            // The IR is folded into the first instalment only when the flag is "S"
            // (case-insensitive). The adjusted record is reassigned, so the shares below use
            // IR-inclusive amounts.
            if (!string.IsNullOrWhiteSpace(regInfoPgto.DeduzirIrPrimeiraParcela) && regInfoPgto.DeduzirIrPrimeiraParcela.ToUpper().Equals("S"))
            {
                regInfoPgto = AcrescerIrNaPrimeiraParcela(regInfoPgto);
            }
            if (regInfoPgto.VlrPago != 0 && regInfoPgto.VlrParcela != 0)
            {
                valores.PercParcelaPago = regInfoPgto.VlrPago / regInfoPgto.VlrParcela;
                // With 300 paid of a 600 instalment out of 1200 total and a gross of 1300, the
                // paid share is 0.5, the PCC share is 0.5, and the gross value is 1300 × 0.25 =
                // 325.00.
                valores.PercParcelaPcc = regInfoPgto.VlrParcela / regInfoPgto.VlrTotalParcelas;
                valores.ValorBruto = Math.Round(regInfoPgto.VlrBruto * valores.PercParcelaPcc * valores.PercParcelaPago, 2);
            }
            else
            {
                valores = ObterValorIrPccSemOrigemAtualizada(valores, regInfoPgto);
            }
            return valores;
        }

        /// <summary>
        /// Método para acrescentar o IR na primeira parcela do InfoPgto.
        /// </summary>
        /// <param name="regInfoPgto">InfoPgto que vai ter o valor de IR acrescido.</param>
        private static SelectInfoPgto AcrescerIrNaPrimeiraParcela(SelectInfoPgto regInfoPgto)
        {
            if (!string.IsNullOrWhiteSpace(regInfoPgto.NroParcela))
            {
                // Only instalment "1" or "01" is changed. Total, paid and instalment all grow by
                // the IR, so a fully paid first instalment keeps a paid share of 1. For example,
                // 500 of 1000 with IR 15 becomes 515 of 1015, giving a PCC share of about 0.5074.
                if (regInfoPgto.NroParcela.Equals("1") || regInfoPgto.NroParcela.Equals("01"))
                {
                    regInfoPgto.VlrTotalParcelas += regInfoPgto.VlrImpostoRenda;
                    regInfoPgto.VlrPago += regInfoPgto.VlrImpostoRenda;
                    regInfoPgto.VlrParcela += regInfoPgto.VlrImpostoRenda;
                }
            }
            return regInfoPgto;
        }

        /// <summary>
        /// Método para obter os valores de IR e PCC de um pagamento.
        /// </summary>
        /// <param name="regInfoPgto">Registro do InfoPgto a ser buscado.</param>
        /// <returns>Retorna o valor de IR e PCC do pagamento e o valor bruto que será dividido pelos impostos</returns>
        private FatEfdReinfValorIrPcc ObterValoresIrPcc(SelectInfoPgto regInfoPgto)
        {
            FatEfdReinfValorIrPcc valores = new FatEfdReinfValorIrPcc
            {
                ValorBruto = regInfoPgto.VlrBruto,
            };

            if (!string.IsNullOrWhiteSpace(regInfoPgto.Tributo))
            {
                // The comparisons are case-sensitive. "IR" sets only the IR share, and "SEM" also
                // sets the PCC and paid shares to 1. Any other or blank tribute returns only the
                // unscaled gross value.
                if (regInfoPgto.Tributo.Equals("IR") || regInfoPgto.Tributo.Equals("SEM"))
                {
                    valores.PercParcelaIr = 1;
                    valores.ValorBruto = Math.Round(regInfoPgto.VlrBruto * valores.PercParcelaIr, 2);
                    if (regInfoPgto.Tributo.Equals("SEM"))
                    {
                        valores.PercParcelaPcc = 1;
                        valores.PercParcelaPago = 1;
                    }
                }
                else if (regInfoPgto.Tributo.Equals("PCC") || regInfoPgto.Tributo.Equals("PCC_AD"))
                {                    
                    valores = ObterPcc(regInfoPgto, valores);
                }
            }
            return valores;
        }
        #endregion
    }
}
