/*
 * Builds SQL filter fragments, reads item codes from CSV uploads, splits edit codes into their
 * parts and checks required fields for the parts stock-item screens. It also recalculates public,
 * cash, warranty and alternative prices by price band or by a flat adjustment, and works out the
 * entry or exit movement for an item substitution. Most methods are stateless helpers that read
 * request models and return strings, prices or tuples. A few change the arguments they receive:
 * the passed item, the CSV list and the edit-code segment list. The four Desmembra* methods share
 * one list and one carry-over string, so they must run in order: prefix, basic, suffix, colour.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace MelveLin.Pecas.Modulos;

public class PecItemEstoqueFuncoesModulo
{
    public string AjusteCondicaoPesquisa(RequestPacItemEstoqueModel model)
    {
        string retorno = " ";
        // Exact match on the public code replaces both like filters when input search is on and a
        // code was typed.
        if(model.PesquisaItemPeloInput.GetValueOrDefault(false) && !string.IsNullOrEmpty(model.CodPeca))
            retorno += "ITEM_ESTOQUE_PUB = '" + model.CodPeca.Replace("'", "''") + "' and";
        else
        {
            // The [VALOR] placeholder is built once and then filled separately for the code and
            // for the description.
            string pesquisa = "'" + (model.Procurar.Contains('F') || model.Procurar.Contains('M') ? "%" : "") + "[VALOR]" + (model.Procurar.Contains('I') || model.Procurar.Contains('M') ? "%" : "") + "'";
            if(!string.IsNullOrEmpty(model.CodPeca))
                retorno += "ITEM_ESTOQUE_PUB like " + pesquisa.Replace("[VALOR]", model.CodPeca.Replace("'", "''")) + " and ";

            if(!string.IsNullOrEmpty(model.DescPeca))
                retorno += "DES_ITEM_ESTOQUE like " + pesquisa.Replace("[VALOR]", model.DescPeca.Replace("'", "''")) + " and ";
        }
        return retorno;
    }

    /// <summary>
    /// Input is a list of "marca-grupo" pairs separated by three spaces, and the pairs are ORed
    /// inside one parenthesised group that starts with " and". Example: "A-1   B-2" gives " and (
    /// MARCA = 'A' and GRUPO = '1' or MARCA = 'B' and GRUPO = '2'  )".
    /// </summary>
    public string AjustaCondicaoGrupoPeca(string selecionadosGrupoPeca)
    {
        string retorno = "";
        string[] filtros = selecionadosGrupoPeca.Split("   ");
        if(filtros.IsAny())
        {
            retorno += " and (";
            List<string> listaAcumuladora = new();
            foreach(string filtro in filtros)
            {
                string[] valoresFiltro = filtro.Split("-");
                // Entries without a dash are dropped, and any parts after the second are ignored.
                if(valoresFiltro.Length >= 2)
                    listaAcumuladora.Add($" MARCA = '{valoresFiltro[0].Replace("'", "''")}' and GRUPO = '{valoresFiltro[1].Replace("'", "''")}' ");
            }

            // When no entry had two parts, an empty string is returned instead of an unclosed "
            // and (".
            if(listaAcumuladora.Count <= 0)
                return "";
            // The "or" has no spaces of its own; the leading and trailing spaces of each clause
            // keep the SQL tokens apart.
            retorno += string.Join("or", listaAcumuladora.ToArray());
            retorno += " )";
        }

        return retorno;
    }

    /// <summary>
    /// Copies the selection settings onto a new SelRegistro. With executar false the object is
    /// returned unexecuted, so the caller decides when to run it.
    /// </summary>
    public SelRegistro CriaSelRegistro(SelRegistroParam param, bool executar = true)
    {
        SelRegistro sel = new()
        {
            fCampoChave = param.CampoChave,
            fChaveTipoString = param.ChaveTipoString,
            fSeparadorCampo = param.SeparadorCampo,
            fSeparadorRegistro = param.SeparadorRegistro,
            Colunas = param.Colunas,
            fCommandText = param.CommandText,
            fMultiplaEscolha = param.MultiplaEscolha,
            fCampoDescricao = param.CampoDescricao,
            fSelecionados = param.Selecionados
        };
        if(executar)
            sel.execute();
        return sel;
    }

    /// <summary>
    /// Returns every code read, joined with commas and with duplicates kept. The caller's
    /// lstItensPlanilha receives only codes it does not already hold.
    /// </summary>
    public string LerCsv(FiltroItemCsvModel filtro, List<string> lstItensPlanilha)
    {
        List<string> listaCodigos = new();
        // The upload is Base64. It is decoded to UTF-8 text, and that text is encoded again as
        // ASCII bytes for line reading.
        string aJson = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(filtro.SBase64ArquivoCsv));

        using MemoryStream ms = new(System.Text.Encoding.ASCII.GetBytes(aJson));
        using StreamReader sr = new(ms);

        // With the header flag set, the first line is discarded before data rows are read.
        if(filtro.BlnArquivoCsvCabecalho)
            sr.ReadLine();

        while(!sr.EndOfStream)
        {
            string linha = sr.ReadLine();
            // Empty lines are skipped, so they add nothing to either the returned string or the
            // list.
            if(!string.IsNullOrEmpty(linha))
            {
                // IndiceColunaCsv is treated as 1-based, so column 1 becomes index 0 in the
                // semicolon-separated row.
                string registro = CNPUtils.SeparaCampos(linha, filtro.IndiceColunaCsv - 1, ';');
                listaCodigos.Add(registro);

                if(!lstItensPlanilha.Select(b => b).Contains(registro))
                    lstItensPlanilha.Add(registro);
            }
        }
        return string.Join(",", listaCodigos.ToArray());
    }

    /// <summary>
    /// Fills the passed item in place from the simplified-registration data and returns the same
    /// instance. The Ncm and tax fields come from the nested InformacoesNcm and Impostos objects,
    /// so those must not be null.
    /// </summary>
    public PecItemEstoque InfoRegistroItemSimplificado(PecItemEstoque itemNew, PecCadastroItemSimplificadoModel dados)
    {
        itemNew.Empresa = dados.Identificador.IdentificadorBase.Empresa;
        itemNew.ItemEstoque = dados.Identificador.ItemEstoque;
        itemNew.ItemEstoquePub = dados.ItemEstoquePub;
        // A null CodigoEditado makes the lifted comparison false, just as an empty one does, and
        // the public code is then used as the edit code.
        itemNew.ItemEdicao = ((dados.CodigoEditado?.Length) > 0) ? dados.CodigoEditado : dados.ItemEstoquePub;
        itemNew.Marca = dados.Marca;
        itemNew.Grupo = dados.Grupo;
        itemNew.GrupoDesconto = dados.GrupoDesconto;
        itemNew.DesItemEstoque = dados.Descricao;
        itemNew.PrecoPublicoAtual = dados.PrecoPublicoAtual;
        itemNew.PrecoGarantia = dados.Garantia;
        itemNew.QtdEmbalagem = dados.QtdEmbalagem;
        itemNew.PesoItem = dados.PesoItem;
        itemNew.CodigoTributacaoE = dados.CodigoTributacaoEntrada;
        itemNew.CodigoTributacaoS = dados.CodigoTributacaoSaida;
        itemNew.UnidadeMedida = dados.UnidadeMedida;
        itemNew.Categoria = dados.Categoria;
        itemNew.PrecoAVista = dados.PrecoAVista;
        itemNew.UnidadeMedidaConversao = dados.UnidadeMedidaConversao;
        itemNew.UtilizacaoItem = dados.UtilizacaoItem;
        itemNew.ItemCoringa = dados.ItemCoringa;
        itemNew.PosicaoFiscal = dados.InformacoesNcm.Ncm;
        itemNew.OrigemPeca = dados.InformacoesNcm.OrigemPeca;
        itemNew.CodEanGtin = dados.InformacoesNcm.CodigoEanGtin;
        itemNew.CodEanTribGtin = dados.InformacoesNcm.CodigoEanTribGtin;
        itemNew.CodSegmentoNcm = dados.InformacoesNcm.CodSegmentoNcm;
        itemNew.AliquotaIpi = dados.InformacoesNcm.Impostos.AliquotaIpi;
        itemNew.BasePis = dados.InformacoesNcm.Impostos.BasePis;
        itemNew.BaseCofins = dados.InformacoesNcm.Impostos.BaseCofins;
        itemNew.PctPisImporta = dados.InformacoesNcm.Impostos.AliqPisImp;
        itemNew.PctCofinsImporta = dados.InformacoesNcm.Impostos.AliqCofinsImp;
        itemNew.ImpostoImportacao = dados.InformacoesNcm.Impostos.ImpostoImportacao;
        itemNew.AliqMajoracaoCofins = dados.InformacoesNcm.Impostos.AliqMajoracaoCofins;
        itemNew.Cest = dados.InformacoesNcm.Impostos.Cest;
        itemNew.CodigoExtarifario = dados.InformacoesNcm.Impostos.CodigoExtarifario;
        return itemNew;
    }

    /// <summary>
    /// Barcode input containing ",00" is read as carrying its own quantity in its trailing eight
    /// digit-or-comma characters; the decimal is truncated to int. Any other input, or a parsed
    /// quantity of zero or less, takes the packaging rule instead.
    /// </summary>
    public double ContabilizaQtdCodBarras(PecItemEstoqueCompletoModel itemAtual, double qtdResult, string codEntrada, string opcaoItemEmbalagem)
    {
        if(codEntrada.Contains(",00"))
        {
            // The one-second limit makes a runaway match throw RegexMatchTimeoutException instead
            // of blocking.
            TimeSpan matchTimeout = TimeSpan.FromSeconds(1);
            Regex regex = new(@"[\d,]{8}$", RegexOptions.None, matchTimeout);
            // When there is no match, Value is empty and TryParse fails, so the qtdResult passed
            // in is returned unchanged.
            if(decimal.TryParse(regex.Match(codEntrada).Value, out decimal resultEntrada) == true)
            {
                qtdResult = (int)resultEntrada;
                if(qtdResult <= 0)
                    qtdResult = ValidaOpcaoItemEmbalagem(itemAtual, opcaoItemEmbalagem);
            }
        }
        else
            qtdResult = ValidaOpcaoItemEmbalagem(itemAtual, opcaoItemEmbalagem);

        return qtdResult;
    }

    /// <summary>
    /// Option "I" counts one unit per read. Any other option uses the item's packaging quantity,
    /// truncated to int.
    /// </summary>
    public int ValidaOpcaoItemEmbalagem(PecItemEstoqueCompletoModel itemAtual, string opcaoItemEmbalagem)
    {
        if(opcaoItemEmbalagem == "I")
            return 1;

        return (int)itemAtual.QtdEmbalagem;
    }

    /// <summary>
    /// Appends a tag for each missing dimension or weight to the running text, each followed by a
    /// space. The substring check stops a tag from being added twice when the same text is passed
    /// back in for several items.
    /// </summary>
    public string ValidaItemInconsistencias(InconsistenciasModel item, string Inconsistencias)
    {
        if(!item.AlturaItem.HasValue && !Inconsistencias.Contains("ALTURA"))
            Inconsistencias += "ALTURA ";
        if(!item.LarguraItem.HasValue && !Inconsistencias.Contains("LARGURA"))
            Inconsistencias += "LARGURA ";
        if(!item.ComprimentoItem.HasValue && !Inconsistencias.Contains("COMPRIMENTO"))
            Inconsistencias += "COMPRIMENTO ";
        if(!item.PesoItem.HasValue && !Inconsistencias.Contains("PESO"))
            Inconsistencias += "PESO ";
        return Inconsistencias;
    }

    /// <summary>
    /// Returns the comma-joined ids of items whose dimensions are incomplete. An item with height,
    /// width, length and a positive weight is skipped when its id is not listed yet.
    /// </summary>
    public string ProcuraInconsistencias(DefineValorPadraoRequestModel filtro)
    {
        // Ids are compared as strings, so the list holds the ToString form of ItemEstoque.
        List<string> listaInconsistencias = new();
        foreach(InconsistenciasModel item in filtro.ListaItemEstoque)
        {
            if(item.AlturaItem is not null)
            {
                if(!listaInconsistencias.Contains(item.ItemEstoque.ToString()))
                {
                    if(item.LarguraItem is not null)
                    {
                        if(!listaInconsistencias.Contains(item.ItemEstoque.ToString()))
                        {
                            if(item.ComprimentoItem is not null)
                            {
                                if(!listaInconsistencias.Contains(item.ItemEstoque.ToString()))
                                {
                                    if(item.PesoItem is not null)
                                    {
                                        if(item.PesoItem > 0)
                                            continue;
                                    }
                                    if(listaInconsistencias.Contains(item.ItemEstoque.ToString()))
                                        continue;
                                }
                            }
                        }
                    }
                }
            }
            // Reached when any of height, width or length is null, or when weight is null or not
            // above zero.
            listaInconsistencias.Add(item.ItemEstoque.ToString());
        }

        return string.Join(",", listaInconsistencias);
    }

    /// <summary>
    /// Takes the first slash segment as the prefix through Copy(0, 4). Any text beyond four
    /// characters becomes the carry-over string. When there is no next segment, that carry-over is
    /// appended as a new one, so the next step always has an index 1.
    /// </summary>
    public string DesmembraCodigoPrefixo(CodigoEdicaoModel response, int index, List<string> lstSplitEdicao)
    {
        string sLcAux = "";
        response.PrefixoPeca = lstSplitEdicao[index].Copy(0, 4);
        if(lstSplitEdicao[index].Length > 4)
            sLcAux = lstSplitEdicao[index].Trim().Copy(4, 13);

        if(lstSplitEdicao.Count - 1 == index)
            lstSplitEdicao.Add(sLcAux);
        return sLcAux;
    }

    public string DesmembraCodigoBasico(CodigoEdicaoModel response, string sLcAux, int index, List<string> lstSplitEdicao)
    {
        // When the previous step appended the carry-over as this very segment, the segment equals
        // sLcAux and is left alone. Otherwise the carry-over is placed in front of this segment
        // and the entry after it is removed.
        if(!string.IsNullOrEmpty(sLcAux.Trim()) && lstSplitEdicao[index] != sLcAux)
        {
            lstSplitEdicao[index] = sLcAux + lstSplitEdicao[index];
            lstSplitEdicao.RemoveAt((index + 1));
        }

        sLcAux = "";
        // The basic part is eight characters wide, and anything beyond that is carried to the
        // suffix step the same way.
        response.BasicoPeca = lstSplitEdicao[index].Copy(0, 8);
        if(lstSplitEdicao[index].Length > 8)
            sLcAux = lstSplitEdicao[index].Trim().Copy(8, 5);

        if(lstSplitEdicao.Count - 1 == index)
            lstSplitEdicao.Add(sLcAux);
        return sLcAux;
    }

    public string DesmembraCodigoSufixo(CodigoEdicaoModel response, string sLcAux, int index, List<string> lstSplitEdicao)
    {
        // The carry-over works as in the basic step: it is skipped when it was just appended as
        // this segment.
        if(!string.IsNullOrEmpty(sLcAux.Trim()) && lstSplitEdicao[index] != sLcAux)
        {
            lstSplitEdicao[index] = sLcAux + lstSplitEdicao[index];
            lstSplitEdicao.RemoveAt((index + 1));
        }
        sLcAux = "";
        // The suffix is two characters wide, and the remainder carries to the colour step.
        response.SufixoPeca = lstSplitEdicao[index].Copy(0, 2);
        if(lstSplitEdicao[index].Length > 2)
            sLcAux = lstSplitEdicao[index].Trim().Copy(2, 3);

        if(lstSplitEdicao.Count - 1 == index)
            lstSplitEdicao.Add(sLcAux);
        return sLcAux;
    }

    /// <summary>
    /// Last step, so nothing is carried further or appended. A one-character carry-over is always
    /// placed in front, even when it equals the segment.
    /// </summary>
    public void DesmembraCodigoCor(CodigoEdicaoModel response, string sLcAux, int index, List<string> lstSplitEdicao)
    {
        if((!string.IsNullOrEmpty(sLcAux.Trim()) && lstSplitEdicao[index] != sLcAux) || sLcAux.Length == 1)
            lstSplitEdicao[index] = sLcAux + lstSplitEdicao[index];

        response.CorPeca = lstSplitEdicao[index].Copy(0, 3);
    }

    /// <summary>
    /// Splits the edit code on '/' and runs the four part extractors in a fixed order, threading
    /// the carry-over string from each into the next. Null or empty input returns a model with no
    /// parts set.
    /// </summary>
    public CodigoEdicaoModel DesmembraCodigoEdicaoFormula(string CodigoEdicao)
    {
        CodigoEdicaoModel response = new();
        if(!string.IsNullOrEmpty(CodigoEdicao))
        {
            List<string> lstSplitEdicao = CodigoEdicao.Split('/').ToList();
            string sLcAux = "";
            for(int index = 0; index < 4; index++)
            {
                switch(index)
                {
                    case 0:
                        sLcAux = DesmembraCodigoPrefixo(response, index, lstSplitEdicao);
                        break;
                    case 1:
                        sLcAux = DesmembraCodigoBasico(response, sLcAux, index, lstSplitEdicao);
                        break;
                    case 2:
                        sLcAux = DesmembraCodigoSufixo(response, sLcAux, index, lstSplitEdicao);
                        break;
                    case 3:
                        DesmembraCodigoCor(response, sLcAux, index, lstSplitEdicao);
                        break;
                }
            }
        }
        return response;
    }

    /// <summary>
    /// An empty result means the edit code passed. A null CodigoEdicao gives only the generic
    /// message, and a null part counts as length 0, so it is reported with the expected width.
    /// </summary>
    public List<string> CamposEmBranco(SalvarPecItemEstoqueGeralRequestModel filtro)
    {
        List<string> camposEmpty = new();
        if(filtro.CodigoEdicao is null)
            return new List<string>() { "Os campos obrigatórios devem ser preenchidos" };

        if((filtro.CodigoEdicao.PrefixoPeca ?? "").Length != 4)
            camposEmpty.Add("Prefixo(Deve possuir 4 dígitos)");
        if((filtro.CodigoEdicao.BasicoPeca ?? "").Length != 8)
            camposEmpty.Add("Básico(Deve possuir 8 dígitos)");
        if((filtro.CodigoEdicao.SufixoPeca ?? "").Length != 2)
            camposEmpty.Add("Sufixo(Deve possuir 2 dígitos)");
        if((filtro.CodigoEdicao.CorPeca ?? "").Length != 3)
            camposEmpty.Add("Cor(Deve possuir 3 dígitos)");

        return camposEmpty;
    }

    /// <summary>
    /// Gathers every missing-field message and throws once, with HTTP code 412, so the user sees
    /// all problems together. It returns normally only when no message was added.
    /// </summary>
    public void ConsisteFiltroAtualizaPecItemEstoque(AtualizaPrecoPecItemEstoqueRequest request)
    {
        string erro = "";
        if(request.Empresa == 0)
            erro += "\r\n - Informe código da empresa.";

        if(request.Revenda == 0)
            erro += "\r\n - Informe código da revenda.";

        // The filter error appears only when all four filters are empty. FiltroGrupos also counts
        // as empty when it holds only whitespace.
        if(string.IsNullOrWhiteSpace(request.FiltroGrupos) && string.IsNullOrEmpty(request.FiltroCategoria) && string.IsNullOrEmpty(request.FiltroGrupoDesconto) && string.IsNullOrEmpty(request.CodigoFabricante))
            erro += "\r\n - Não foram informados filtros para seleção de itens de estoque.";

        if(request.Usuario == 0)
            erro += "\r\n - Usuário não informado.";

        // The coefficient checks apply only when the matching option was turned on.
        if(request.AtualizarPrecoBeltaroComerce.GetValueOrDefault())
        {
            if(request.CoeficienteBeltaroCommerce is null)
                erro += "\r\n - Informe o coeficiente Beltaro Commerce porque checkbox atualizar preços para Beltaro Commerce foi marcado.";
        }

        if(request.UtilizarIndexacaoPorUf)
        {
            if(request.CoeficienteICMS is null)
                erro += "\r\n - Informe o coeficiente ICMS porque checkbox utilizar indexação por UF do grupo de desconto foi marcado.";
        }

        if(!string.IsNullOrEmpty(erro))
        {
            erro = "Preencha os campos abaixo para realizar a pesquisa: " + erro;
            throw new ExceptionManager.BeltaroException(erro, httpCode: 412);
        }
    }

    /// <summary>
    /// Choice 0 to 3 picks the source price table. Null and any other number fall back to the
    /// current public price.
    /// </summary>
    public decimal RetornaPreco(int? copiarTabelaDe, ConsultaPecItemEstoquePreAtualizaResponse item)
    {
        return copiarTabelaDe switch
        {
            0 => item.PrecoPublicoAtual,
            1 => item.PrecoAVista,
            2 => item.PrecoGarantia,
            3 => item.PrecoAlternativo,
            _ => item.PrecoPublicoAtual,
        };
    }

    /// <summary>
    /// Bands are checked against the item's original public price. F1 covers prices up to its limit
    /// plus 0.001, and F2 and F3 cover prices above the previous limit up to their own. A band
    /// counts only when its value or percent is above 0.001. If two bands both match, the later
    /// one's result wins. Example: limit F1 10, 5 percent, price 8 gives 8 × 1.05 = 8.40. With
    /// ReajustePorValor the band value becomes the new price.
    /// </summary>
    public CalcPrecoPublico CalcFaixaPrecoPublico(AtualizaPrecoPecItemEstoqueRequest request, ConsultaPecItemEstoquePreAtualizaResponse item)
    {
            CalcPrecoPublico retorno = new()
            {
                PrecoPublicoAnter = 0.00M,
                RLcPrecoPublicoAnter = 0.00M,
                PrecoPublicoAtual = 0.00M,
                RLcPrecoPublico = 0.00M
            };
        //----------- PreçoPúbAnter = vPrçPúb
        //----------- PreçoPúb = vPrçPúb
        retorno.PrecoPublicoAnter = item.PrecoPublicoAnterior;
        // When no band applies, the current price is kept, Anter stays the stored previous price
        // and both RLc fields remain zero.
        retorno.PrecoPublicoAtual = item.PrecoPublicoAtual;

        //-------------preço público PÚB
        if(request.ReajustePrecosPorFaixa.ValorOuPercentPrecoPublicoF1 > 0.001M && item.PrecoPublicoAtual < (request.ReajustePrecosPorFaixa.FaixaValorPrecoPublicoF1 + 0.001M))
        {
            // On a match, the old current price becomes the previous price and is also copied into
            // both RLc fields.
            retorno.PrecoPublicoAnter = item.PrecoPublicoAtual;
            retorno.RLcPrecoPublicoAnter = retorno.PrecoPublicoAnter;
            retorno.PrecoPublicoAtual = (request.ReajustePorValor.Value) ? request.ReajustePrecosPorFaixa.ValorOuPercentPrecoPublicoF1 : (item.PrecoPublicoAtual * ((request.ReajustePrecosPorFaixa.ValorOuPercentPrecoPublicoF1 / 100) + 1));
            retorno.RLcPrecoPublico = retorno.PrecoPublicoAnter;
        }

        if(request.ReajustePrecosPorFaixa.ValorOuPercentPrecoPublicoF2 > 0.001M && item.PrecoPublicoAtual > request.ReajustePrecosPorFaixa.FaixaValorPrecoPublicoF1 && item.PrecoPublicoAtual < (request.ReajustePrecosPorFaixa.FaixaValorPrecoPublicoF2 + 0.001M))
        {
            retorno.PrecoPublicoAnter = item.PrecoPublicoAtual;
            retorno.RLcPrecoPublicoAnter = retorno.PrecoPublicoAnter;
            retorno.PrecoPublicoAtual = (request.ReajustePorValor.Value) ? request.ReajustePrecosPorFaixa.ValorOuPercentPrecoPublicoF2 : (item.PrecoPublicoAtual * ((request.ReajustePrecosPorFaixa.ValorOuPercentPrecoPublicoF2 / 100) + 1));
            retorno.RLcPrecoPublico = retorno.PrecoPublicoAnter;
        }

        if(request.ReajustePrecosPorFaixa.ValorOuPercentPrecoPublicoF3 > 0.001M && item.PrecoPublicoAtual > request.ReajustePrecosPorFaixa.FaixaValorPrecoPublicoF2 && item.PrecoPublicoAtual < (request.ReajustePrecosPorFaixa.FaixaValorPrecoPublicoF3 + 0.001M))
        {
            retorno.PrecoPublicoAnter = item.PrecoPublicoAtual;
            retorno.RLcPrecoPublicoAnter = retorno.PrecoPublicoAnter;
            retorno.PrecoPublicoAtual = (request.ReajustePorValor.Value) ? request.ReajustePrecosPorFaixa.ValorOuPercentPrecoPublicoF3 : (item.PrecoPublicoAtual * ((request.ReajustePrecosPorFaixa.ValorOuPercentPrecoPublicoF3 / 100) + 1));
            retorno.RLcPrecoPublico = retorno.PrecoPublicoAnter;
        }

        return retorno;
    }

    /// <summary>
    /// Uses the same band rules as the public price but returns only the new cash price. With no
    /// matching band, the stored cash price is returned as it is.
    /// </summary>
    public decimal CalcFaixaPrecoAVista(AtualizaPrecoPecItemEstoqueRequest request, ConsultaPecItemEstoquePreAtualizaResponse item)
    {
        decimal _item = item.PrecoAVista;

        if(request.ReajustePrecosPorFaixa.ValorOuPercentPrecoAVistaF1 > 0.001M && item.PrecoAVista < (request.ReajustePrecosPorFaixa.FaixaValorPrecoAVistaF1 + 0.001M))
            _item = (request.ReajustePorValor.Value) ? request.ReajustePrecosPorFaixa.ValorOuPercentPrecoAVistaF1 : (item.PrecoAVista * ((request.ReajustePrecosPorFaixa.ValorOuPercentPrecoAVistaF1 / 100) + 1));

        if(request.ReajustePrecosPorFaixa.ValorOuPercentPrecoAVistaF2 > 0.001M && item.PrecoAVista > request.ReajustePrecosPorFaixa.FaixaValorPrecoAVistaF1 && item.PrecoAVista < (request.ReajustePrecosPorFaixa.FaixaValorPrecoAVistaF2 + 0.001M))
            _item = (request.ReajustePorValor.Value) ? request.ReajustePrecosPorFaixa.ValorOuPercentPrecoAVistaF2 : (item.PrecoAVista * ((request.ReajustePrecosPorFaixa.ValorOuPercentPrecoAVistaF2 / 100) + 1));

        if(request.ReajustePrecosPorFaixa.ValorOuPercentPrecoAVistaF3 > 0.001M && item.PrecoAVista > request.ReajustePrecosPorFaixa.FaixaValorPrecoAVistaF2 && item.PrecoAVista < (request.ReajustePrecosPorFaixa.FaixaValorPrecoAVistaF3 + 0.001M))
            _item = (request.ReajustePorValor.Value) ? request.ReajustePrecosPorFaixa.ValorOuPercentPrecoAVistaF3 : (item.PrecoAVista * ((request.ReajustePrecosPorFaixa.ValorOuPercentPrecoAVistaF3 / 100) + 1));
        return _item;
    }

    /// <summary>
    /// Same band rules applied to the warranty price; it is unchanged when no band matches.
    /// </summary>
    public decimal CalcFaixaPrecoGarantia(AtualizaPrecoPecItemEstoqueRequest request, ConsultaPecItemEstoquePreAtualizaResponse item)
    {
        decimal _item = item.PrecoGarantia;

        //-------------preço GARNT
        if(request.ReajustePrecosPorFaixa.ValorOuPercentPrecoGarantiaF1 > 0.001M && item.PrecoGarantia < (request.ReajustePrecosPorFaixa.FaixaValorPrecoGarantiaF1 + 0.001M))
            _item = (request.ReajustePorValor.Value) ? request.ReajustePrecosPorFaixa.ValorOuPercentPrecoGarantiaF1 : (item.PrecoGarantia * ((request.ReajustePrecosPorFaixa.ValorOuPercentPrecoGarantiaF1 / 100) + 1));

        if(request.ReajustePrecosPorFaixa.ValorOuPercentPrecoGarantiaF2 > 0.001M && item.PrecoGarantia > request.ReajustePrecosPorFaixa.FaixaValorPrecoGarantiaF1 && item.PrecoGarantia < (request.ReajustePrecosPorFaixa.FaixaValorPrecoGarantiaF2 + 0.001M))
            _item = (request.ReajustePorValor.Value) ? request.ReajustePrecosPorFaixa.ValorOuPercentPrecoGarantiaF2 : (item.PrecoGarantia * ((request.ReajustePrecosPorFaixa.ValorOuPercentPrecoGarantiaF2 / 100) + 1));

        if(request.ReajustePrecosPorFaixa.ValorOuPercentPrecoGarantiaF3 > 0.001M && item.PrecoGarantia > request.ReajustePrecosPorFaixa.FaixaValorPrecoGarantiaF2 && item.PrecoGarantia < (request.ReajustePrecosPorFaixa.FaixaValorPrecoGarantiaF3 + 0.001M))
            _item = (request.ReajustePorValor.Value) ? request.ReajustePrecosPorFaixa.ValorOuPercentPrecoGarantiaF3 : (item.PrecoGarantia * ((request.ReajustePrecosPorFaixa.ValorOuPercentPrecoGarantiaF3 / 100) + 1));

        return _item;
    }

    /// <summary>
    /// Same band rules applied to the alternative price; it is unchanged when no band matches.
    /// </summary>
    public decimal CalcFaixaPrecoAlternativo(AtualizaPrecoPecItemEstoqueRequest request, ConsultaPecItemEstoquePreAtualizaResponse item)
    {
        decimal _item = item.PrecoAlternativo;

        //-------------preço ALTER
        if(request.ReajustePrecosPorFaixa.ValorOuPercentPrecoAlternativoF1 > 0.001M && item.PrecoAlternativo < (request.ReajustePrecosPorFaixa.FaixaValorPrecoAlternativoF1 + 0.001M))
            _item = (request.ReajustePorValor.Value) ? request.ReajustePrecosPorFaixa.ValorOuPercentPrecoAlternativoF1 : (item.PrecoAlternativo * ((request.ReajustePrecosPorFaixa.ValorOuPercentPrecoAlternativoF1 / 100) + 1));

        if(request.ReajustePrecosPorFaixa.ValorOuPercentPrecoAlternativoF2 > 0.001M && item.PrecoAlternativo > request.ReajustePrecosPorFaixa.FaixaValorPrecoAlternativoF1 && item.PrecoAlternativo < (request.ReajustePrecosPorFaixa.FaixaValorPrecoAlternativoF2 + 0.001M))
            _item = (request.ReajustePorValor.Value) ? request.ReajustePrecosPorFaixa.ValorOuPercentPrecoAlternativoF2 : (item.PrecoAlternativo * ((request.ReajustePrecosPorFaixa.ValorOuPercentPrecoAlternativoF2 / 100) + 1));

        if(request.ReajustePrecosPorFaixa.ValorOuPercentPrecoAlternativoF3 > 0.001M && item.PrecoAlternativo > request.ReajustePrecosPorFaixa.FaixaValorPrecoAlternativoF2 && item.PrecoAlternativo < (request.ReajustePrecosPorFaixa.FaixaValorPrecoAlternativoF3 + 0.001M))
            _item = (request.ReajustePorValor.Value) ? request.ReajustePrecosPorFaixa.ValorOuPercentPrecoAlternativoF3 : (item.PrecoAlternativo * ((request.ReajustePrecosPorFaixa.ValorOuPercentPrecoAlternativoF3 / 100) + 1));

        return _item;
    }

    /// <summary>
    /// Flat adjustment without bands: a nonzero value or percent triggers it. The base is the
    /// current price, swapped for the replacement cost or the average cost when that flag is set;
    /// with both flags set, average cost wins because it is assigned last. Example: 10 percent on a
    /// replacement cost of 50 gives 50 × 1.10 = 55. ReajustePorValor sets the price to the value
    /// itself.
    /// </summary>
    public CalcPrecoPublico CalcSemFaixaPrecoPublico(decimal vReposicao, decimal vCustoMedio, AtualizaPrecoPecItemEstoqueRequest request, ConsultaPecItemEstoquePreAtualizaResponse item)
    {
        CalcPrecoPublico retorno = new()
        {
            PrecoPublicoAnter = 0.00M,
            RLcPrecoPublicoAnter = 0.00M,
            PrecoPublicoAtual = 0.00M,
            RLcPrecoPublico = 0.00M
        };
        //----------- PreçoPúbAnter = vPrçPúb
        //----------- PreçoPúb = vPrçPúb
        retorno.PrecoPublicoAnter = item.PrecoPublicoAnterior;
        retorno.PrecoPublicoAtual = item.PrecoPublicoAtual;

        if(request.ReajustePrecos.ValorOuPercentPrecoPublicoAtual != 0.00M)
        {
            // The previous and RLc fields always take the old public price, even when the percent
            // is applied to a cost base.
            retorno.PrecoPublicoAnter = item.PrecoPublicoAtual;
            decimal _vPrçPub = item.PrecoPublicoAtual;
            retorno.RLcPrecoPublicoAnter = retorno.PrecoPublicoAnter;

            if(request.ReajusteSobreCustoReposicao!.Value)
                _vPrçPub = vReposicao;

            if(request.ReajusteSobreCustoCustoMedio!.Value)
                _vPrçPub = vCustoMedio;

            retorno.PrecoPublicoAtual = (request.ReajustePorValor.Value) ? request.ReajustePrecos.ValorOuPercentPrecoPublicoAtual : (_vPrçPub * ((request.ReajustePrecos.ValorOuPercentPrecoPublicoAtual / 100) + 1));
            retorno.RLcPrecoPublico = retorno.PrecoPublicoAnter;
        }

        return retorno;
    }

    /// <summary>
    /// Flat cash-price adjustment. The base is chosen as in the public-price version, with average
    /// cost overriding replacement cost.
    /// </summary>
    public decimal CalcSemFaixaPrecoAVista(decimal vReposicao, decimal vCustoMedio, AtualizaPrecoPecItemEstoqueRequest request, ConsultaPecItemEstoquePreAtualizaResponse item)
    {
        decimal _item = item.PrecoAVista;

        //-------------preço AVISTA
        if(request.ReajustePrecos.ValorOuPercentPrecoAVista != 0.00M)
        {
            decimal _vPrçAVis = item.PrecoAVista;

            if(request.ReajusteSobreCustoReposicao!.Value)
                _vPrçAVis = vReposicao;

            if(request.ReajusteSobreCustoCustoMedio!.Value)
                _vPrçAVis = vCustoMedio;

            _item = (request.ReajustePorValor.Value) ? request.ReajustePrecos.ValorOuPercentPrecoAVista : (_vPrçAVis * ((request.ReajustePrecos.ValorOuPercentPrecoAVista / 100) + 1));
        }
        return _item;
    }

    /// <summary>
    /// Flat warranty-price adjustment, with the same choice of base.
    /// </summary>
    public decimal CalcSemFaixaPrecoGarantia(decimal vReposicao, decimal vCustoMedio, AtualizaPrecoPecItemEstoqueRequest request, ConsultaPecItemEstoquePreAtualizaResponse item)
    {
        decimal _item = item.PrecoGarantia;

        //-------------preço GARNT
        if(request.ReajustePrecos.ValorOuPercentPrecoGarantia != 0.00M)
        {
            decimal _vPrçGar = item.PrecoGarantia;

            if(request.ReajusteSobreCustoReposicao!.Value)
                _vPrçGar = vReposicao;

            if(request.ReajusteSobreCustoCustoMedio!.Value)
                _vPrçGar = vCustoMedio;
            _item = (request.ReajustePorValor.Value) ? request.ReajustePrecos.ValorOuPercentPrecoGarantia : (_vPrçGar * ((request.ReajustePrecos.ValorOuPercentPrecoGarantia / 100) + 1));
        }
        return _item;
    }

    /// <summary>
    /// Flat alternative-price adjustment, with the same choice of base.
    /// </summary>
    public decimal CalcSemFaixaPrecoAlternativo(decimal vReposicao, decimal vCustoMedio, AtualizaPrecoPecItemEstoqueRequest request, ConsultaPecItemEstoquePreAtualizaResponse item)
    {
        decimal _item = item.PrecoAlternativo;

        //-------------preço ALTER
        if(request.ReajustePrecos.ValorOuPercentPrecoAlternativo != 0.00M)
        {
            decimal _vPrçAlter = item.PrecoAlternativo;

            if(request.ReajusteSobreCustoReposicao!.Value)
                _vPrçAlter = vReposicao;

            if(request.ReajusteSobreCustoCustoMedio!.Value)
                _vPrçAlter = vCustoMedio;
            _item = (request.ReajustePorValor.Value) ? request.ReajustePrecos.ValorOuPercentPrecoAlternativo : (_vPrçAlter * ((request.ReajustePrecos.ValorOuPercentPrecoAlternativo / 100) + 1));
        }
        return _item;
    }

    /// <summary>
    /// Returns an anonymous parameter object for the item-swap query. Both item ids come from the
    /// first revenda entry, so an empty InformacaoItemRevenda list throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public object ObterParametros (TrocaItemPKTabelaParameters request)
    {
        return new
        {
            Empresa = request.InfoSubstituicaoPeca.Empresa,
            Revenda = request.InfoSubstituicaoPeca.Revenda,
            ItemPeca = request.InfoSubstituicaoPeca.ItemSubstituto.InformacaoItemRevenda[0].ItemEstoque,
            ItemPecaAtual = request.InfoSubstituicaoPeca.ItemSubstituido.InformacaoItemRevenda[0].ItemEstoque
        };
    }

    /// <summary>
    /// Both costs start at the movement value. ICMS is added to the with-ICMS cost only for an
    /// entry ('E') when the adjustment invoice is printed. Example: value 100 and ICMS 12 give 112
    /// with and 100 without.
    /// </summary>
    public void CalcularCustosComSemICMS(GeraMovimentoRequest model, out decimal custoComICMSret, out decimal custoSemICMSret, ref decimal baseIcmsRet, ref decimal valorIcmsRet)
    {
        custoSemICMSret = custoComICMSret = model.ValorMovto;

        if (model.ImprimeNFAjuste == 'S')
        {
            if (model.Opcao == 'E')
            {
                // Uses the valorIcmsRet the caller passed in, because the block below replaces it
                // only afterwards.
                custoComICMSret = model.ValorMovto + valorIcmsRet;
                custoSemICMSret = model.ValorMovto;
            }
            else
            {
                custoComICMSret = model.ValorMovto;
                custoSemICMSret = model.ValorMovto;
            }
        }

        // The base and value are replaced only when the substitution modal asked to store ICMS on
        // the adjustment invoice. A null value becomes 0.
        if (model.Request.ResultModalSubstituicao?.GravaICMSTNFAjus == true)
        {
            baseIcmsRet = model.BaseICMRetASubs;
            valorIcmsRet = model.ValorICMRetASubs ?? 0;
        }
    }

    /// <summary>
    /// 'S' only for an entry that has a positive ICMS value, otherwise 'N'.
    /// </summary>
    public char DeterminarSomaIcmsRetCusto(GeraMovimentoRequest model, decimal valorIcmsRet)
    {
        return model.Opcao == 'E' && valorIcmsRet > 0 ? 'S' : 'N';
    }

    /// <summary>
    /// Process 'S' paired with entry, and any other process paired with exit, move the substitute
    /// item. The other two cases move the replaced item. Entry always uses TransacaoEntrada and
    /// exit TransacaoSaida. The text reads from substituted to substitute on entries and the
    /// reverse on exits.
    /// </summary>
    public (int vItemEstoque, string transacao, string observacao) DeterminarItensETransacoes(GeraMovimentoRequest model, string marcaRevenda)
    {
        int vItemEstoque;
        string transacao;
        string observacao;

        if (model.Processo == 'S')
        {
            if (model.Opcao == 'E')
            {
                vItemEstoque = model.Request.ItemSubstituto.ItemEstoque;
                transacao = model.TransacaoEntrada;
                observacao = $"Substituição de itens conforme arquivo enviado pela {marcaRevenda}: Ítem: De: {model.Request.ItemSubstituido.ItemEstoquePub} para {model.Request.ItemSubstituto.ItemEstoquePub}";

            }
            else
            {
                vItemEstoque = model.Request.ItemSubstituido.ItemEstoque;
                transacao = model.TransacaoSaida;
                observacao = $"Substituição de itens conforme arquivo enviado pela {marcaRevenda}: Ítem: De: {model.Request.ItemSubstituto.ItemEstoquePub} para {model.Request.ItemSubstituido.ItemEstoquePub}";
            }
        }
        else
        {
            if (model.Opcao == 'E')
            {
                vItemEstoque = model.Request.ItemSubstituido.ItemEstoque;
                transacao = model.TransacaoEntrada;
                observacao = $"Substituição de itens conforme arquivo enviado pela {marcaRevenda}: Ítem: De: {model.Request.ItemSubstituido.ItemEstoquePub} para {model.Request.ItemSubstituto.ItemEstoquePub}";
            }
            else
            {
                vItemEstoque = model.Request.ItemSubstituto.ItemEstoque;
                transacao = model.TransacaoSaida;
                observacao = $"Substituição de itens conforme arquivo enviado pela {marcaRevenda}: Ítem: De: {model.Request.ItemSubstituto.ItemEstoquePub} para {model.Request.ItemSubstituido.ItemEstoquePub}";
            }
        }
        // A missing transaction code is returned as an empty string instead of null.
        transacao = transacao ?? "";
        return (vItemEstoque, transacao, observacao);
    }

    /// <summary>
    /// True when a count-type movement ("C") has zero quantity or zero value, or a third-party one
    /// ("T") has zero third-party quantity. Any other type returns false.
    /// </summary>
    public bool VerificarNecessidadeMovimento(GeraMovimentoRequest model)
    {
        if (model.TipoQtde == "C" && (model.QuantidadeMovto == 0 || model.ValorMovto == 0m))
        {
            return true;
        }

        if (model.TipoQtde == "T" && model.QuantidadeTerc == 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Replaces, and does not append to, the incoming error when some revendas lack classification;
    /// otherwise the incoming text comes back as it is. Report type "B" adds the required month and
    /// year, with the month unpadded.
    /// </summary>
    public string ConcatenaMensagemErroBloqueioPecas(string erro, string revSemClassif, DateTime dataFim, string tipoRel)
    {
        if (!string.IsNullOrEmpty(revSemClassif))
        {
            erro = $"A classificação de itens referente ao período informado não foi realizada na(s) revenda(s) [{revSemClassif}]. Esse processo deve ser realizado em Peças > Gerenciamento do Estoque > Planejamento > Classificação por Freqüencia e Valor.";
            if (tipoRel == "B")
            {
                erro += $" É necessário a classificação do período {dataFim.Month}/{dataFim.Year}.";
            }
        }
        return erro;
    }

    /// <summary>
    /// Collects "Empresa.Revenda" for each parameter whose closing date falls in an earlier month
    /// than dataFim. &amp;&amp; binds before ||, so this means a later month in the same year or
    /// any later year. A null DataEncerramento makes .Value throw. The result is comma-separated,
    /// or empty when none qualify.
    /// </summary>
    public string VerificarEmpresasSemClassificacao(DateTime dataFim, IEnumerable<PecParametroModel> listaEmpresas)
    {
        string revSemClassif = "";
        foreach (PecParametroModel parametroBanco in listaEmpresas)
        {
            if (dataFim.Month > parametroBanco.DataEncerramento!.Value.Month && dataFim.Year == parametroBanco.DataEncerramento.Value.Year ||
                dataFim.Year > parametroBanco.DataEncerramento.Value.Year)
            {
                string auxRev = $"{parametroBanco.Empresa}.{parametroBanco.Revenda}";

                revSemClassif = string.IsNullOrEmpty(revSemClassif) ? auxRev : revSemClassif + "," + auxRev;
            }
        }
        return revSemClassif;
    }
}
