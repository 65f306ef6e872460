/*
 * Reads and writes the per-company, per-branch parameter row in PEC_PARAMETRO_ICE and uses it to
 * turn a parts list into priced import items. Importing takes one of two paths. For branches whose
 * brand matches "TOYO" and whose origin skips the workshop price policy, items come from the
 * newest pending basket in the TOY_EPC tables. Otherwise a Base64 fixed-width text file is cut
 * into fields at the 1-based positions stored in the parameter row. Both paths share one
 * MovimentaItemModulo per call for stock availability and sum the item totals, and
 * AtualizaRegistroEpc then stamps the imported basket so the basket search no longer picks it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Modulos;
using Dapper;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Geral;
using System.Text;
using System.Net.Http.Json;
using System.Linq.Expressions;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Models.Compartilhados;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Pecas.Modulos
{
    public class PecParametroIceModulo : BaseModulo
    {
        /// <summary>
        /// Returns every stored parameter row with no company or branch filter;
        /// LayoutImportacaoSelrozo is not computed here, so it keeps whatever value the model gives
        /// it.
        /// </summary>
        public List<PecParametroIceModel> ObterListaPecParametroIce()
        {
            var sql = @"SELECT EMPRESA Empresa,
                    REVENDA Revenda,
                    CODIGO_PECA_INICIO CodigoPecaInicio,
                    CODIGO_PECA_FIM CodigoPecaFim,
                    QUANTIDADE_INICIO QuantidadeInicio,
                    QUANTIDADE_FIM QuantidadeFim,
                    VALOR_INICIO ValorInicio,
                    VALOR_FIM ValorFim,
                    LINHAS_CABECALHO LinhasCabecalho,
                    DIRETORIO_PADRAO DiretorioPadrao,
                    VALOR_UTILIZAR ValorUtilizar,
                    IDENTIFICADOR_REGISTRO_PECAS IdentificadorRegistroPecas,
                    EXTENSAO_PADRAO ExtensaoPadrao FROM PEC_PARAMETRO_ICE";

            return DbContext.ObterLista<PecParametroIceModel>(sql);
        }

        /// <summary>
        /// Fetches the row for the Empresa and Revenda bound by name from identificadorRegistro;
        /// with forcarCriacao true, a missing row comes back as an unsaved default record instead
        /// of null.
        /// </summary>
        public PecParametroIceModel? ObterRegistroPecParametroIce(DTO.Models.Geral.IdentificadorBaseAtendimentoModel identificadorRegistro, bool forcarCriacao = true)
        {
            var sql = @"SELECT EMPRESA Empresa,
                    REVENDA Revenda,
                    CODIGO_PECA_INICIO CodigoPecaInicio,
                    CODIGO_PECA_FIM CodigoPecaFim,
                    QUANTIDADE_INICIO QuantidadeInicio,
                    QUANTIDADE_FIM QuantidadeFim,
                    VALOR_INICIO ValorInicio,
                    VALOR_FIM ValorFim,
                    LINHAS_CABECALHO LinhasCabecalho,
                    DIRETORIO_PADRAO DiretorioPadrao,
                    VALOR_UTILIZAR ValorUtilizar,
                    IDENTIFICADOR_REGISTRO_PECAS IdentificadorRegistroPecas,
                    EXTENSAO_PADRAO ExtensaoPadrao FROM PEC_PARAMETRO_ICE WHERE EMPRESA = :Empresa
                    AND REVENDA = :Revenda";

            var registro = DbContext.Obter<PecParametroIceModel>(sql, identificadorRegistro);

            // Baskets are used only for Selrozo branches whose origin does not apply the workshop
            // price policy. The flag is always recomputed here and never read from the table.
            bool ehLayoutSelrozo = GerRevendaModulo.BuscaGerRevenda(identificadorRegistro.Empresa, identificadorRegistro.Revenda, "MARCA") == "TOYO" && !SelPecaPaiOrigemModulo.TestaOrigem(identificadorRegistro).ConsideraPoliticaDePrecoOficina();

            if (registro == null)
            {
                // Without a stored row, a blank default is returned for Selrozo branches even when
                // forcarCriacao is false, so callers passing false can still get a non-null record
                // with all positions at their defaults.
                if (ehLayoutSelrozo || forcarCriacao)
                {
                    // The new record carries only the key and the flag; field positions, header
                    // count and identifier keep the model defaults, and nothing is written to the
                    // table.
                    registro = new PecParametroIceModel()
                    {
                        Empresa = identificadorRegistro.Empresa,
                        Revenda = identificadorRegistro.Revenda,
                        LayoutImportacaoSelrozo = ehLayoutSelrozo,
                    };
                }
            }
            else
            {
                registro.LayoutImportacaoSelrozo = ehLayoutSelrozo;
            }

            return registro;
        }

        /// <summary>
        /// Inserts all thirteen columns from registro's properties by name; a zero row count yields
        /// a message string rather than an exception.
        /// </summary>
        public string CriaRegistroPecParametroIce(PecParametroIceModel registro)
        {
            var linhasInseridas = DbContext.Execute(@"INSERT INTO PEC_PARAMETRO_ICE (EMPRESA,
                    REVENDA,
                    CODIGO_PECA_INICIO,
                    CODIGO_PECA_FIM,
                    QUANTIDADE_INICIO,
                    QUANTIDADE_FIM,
                    VALOR_INICIO,
                    VALOR_FIM,
                    LINHAS_CABECALHO,
                    DIRETORIO_PADRAO,
                    VALOR_UTILIZAR,
                    IDENTIFICADOR_REGISTRO_PECAS,
                    EXTENSAO_PADRAO) VALUES (:Empresa,
                    :Revenda,
                    :CodigoPecaInicio,
                    :CodigoPecaFim,
                    :QuantidadeInicio,
                    :QuantidadeFim,
                    :ValorInicio,
                    :ValorFim,
                    :LinhasCabecalho,
                    :DiretorioPadrao,
                    :ValorUtilizar,
                    :IdentificadorRegistroPecas,
                    :ExtensaoPadrao)", registro);

            if (linhasInseridas > 0)
            {
                return "Registro gravado com sucesso";
            }
            else
            {
                return "Nenhum registro foi gravado";
            }
        }

        /// <summary>
        /// The existence check and the WHERE clause use the key in identificadorRegistro, while SET
        /// takes the new values from registro, so the key itself can change: moving company 1
        /// branch 2 to branch 3 matches 1/2 and writes 1/3.
        /// </summary>
        public string AlteraRegistroPecParametroIce(PecParametroIceModel registro, PecParametroIceBaseModel identificadorRegistro)
        {
            var sql = "SELECT EMPRESA FROM PEC_PARAMETRO_ICE WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";

            // Selecting EMPRESA yields a value only when a row for the original key exists; a null
            // result sends control to the insert branch.
            if (DbContext.ObterScalar<int?>(sql, identificadorRegistro).HasValue)
            {
                sql = @"UPDATE PEC_PARAMETRO_ICE SET EMPRESA = :Empresa,
                    REVENDA = :Revenda,
                    CODIGO_PECA_INICIO = :CodigoPecaInicio,
                    CODIGO_PECA_FIM = :CodigoPecaFim,
                    QUANTIDADE_INICIO = :QuantidadeInicio,
                    QUANTIDADE_FIM = :QuantidadeFim,
                    VALOR_INICIO = :ValorInicio,
                    VALOR_FIM = :ValorFim,
                    LINHAS_CABECALHO = :LinhasCabecalho,
                    DIRETORIO_PADRAO = :DiretorioPadrao,
                    VALOR_UTILIZAR = :ValorUtilizar,
                    IDENTIFICADOR_REGISTRO_PECAS = :IdentificadorRegistroPecas,
                    EXTENSAO_PADRAO = :ExtensaoPadrao WHERE EMPRESA = :OriginalEmpresa
                    AND REVENDA = :OriginalRevenda";

                // The update model must expose both the new fields and
                // OriginalEmpresa/OriginalRevenda, since the statement binds both sets by name.
                if (DbContext.Execute(sql, new PecParametroIceUpdateModel(registro, identificadorRegistro)) > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    return "Nenhum registro foi atualizado";
                }
            }
            else
            {
                // When the original key has no row, registro is inserted under its own key, not
                // under the one in identificadorRegistro.
                return CriaRegistroPecParametroIce(registro);
            }
        }

        public PecDadosImportacaoCatalogoEletronicoModel InterpretaArquivoImportacaoCatalogoEletronico(PecPreparaImportacaoCatalogoEletronicoModel dadosImportacao)
        {
            var movimentaItem = new MovimentaItemModulo();

            string fabricaVeiculos = GerMarcaModulo.ObterMarca(dadosImportacao.Empresa, dadosImportacao.Revenda);

            // The path depends on the brand read for the company and branch plus the origin's
            // workshop price-policy test.
            if (fabricaVeiculos.VerificaMarca("TOYO") && !SelPecaPaiOrigemModulo.TestaOrigem(dadosImportacao).ConsideraPoliticaDePrecoOficina())
            {
                // Zero means no basket met the pending conditions.
                var codigoCesta = this.AchaMaximoCodigoCesta(dadosImportacao);

                if (codigoCesta == 0)
                {
                    // Stops with status code 412 when nothing is pending, instead of returning an
                    // empty result.
                    throw new BeltaroException(@"Não existem cestas a importar.", null, 412);
                }

                // The totals start at zero and are filled from the list right after the query.
                var dadosRetorno = new PecDadosImportacaoCatalogoEletronicoModel()
                {
                    LayoutImportacaoSelrozo = true,
                    CodigoCesta = codigoCesta,
                    ValorTotal = 0,
                    TotalDeItens = 0,
                    ListaDeItens = this.ImportaItensSelrozoEpc(dadosImportacao.Empresa, dadosImportacao.Revenda, codigoCesta),
                };

                dadosRetorno.TotalDeItens = dadosRetorno.ListaDeItens.Count();

                // Each item's ValorTotal already comes from the query as quantity times public
                // price, so this sum is the basket total.
                foreach (var item in dadosRetorno.ListaDeItens)
                {
                    dadosRetorno.ValorTotal += item.ValorTotal;
                    // CodigoItemEstoque is read with .Value; the inner join in
                    // ImportaItensSelrozoEpc guarantees that every basket item has a stock code.
                    item.QuantidadeDisponivel = movimentaItem.MovimentaItem(dadosImportacao.Empresa, dadosImportacao.Revenda, item.CodigoItemEstoque.Value, "DISPONIVEL", "BALCAO", 0.0);
                }

                return dadosRetorno;
            }
            else
            {
                // Passing false makes a branch without a stored row yield null and the error
                // below, unless the record method classifies the branch as Selrozo.
                var parametrosIce = this.ObterRegistroPecParametroIce(dadosImportacao, false);

                if (parametrosIce == null)
                {
                    throw new BeltaroException(@"Necessário configurar os parâmetros de importação do catálogo eletrônico de peças (Parâmetros ICE) para realizar essa operação", null, 412);
                }

                string linhaDados = dadosImportacao.Arquivo;

                // Arquivo holds the file as Base64; an invalid string makes
                // Convert.FromBase64String throw FormatException.
                var byteArray = Convert.FromBase64String(linhaDados);

                // CRLF endings become LF before splitting, so no carriage return stays at the end
                // of the last field; a lone CR is not treated as a break.
                var linhasArquivo = Encoding.UTF8.GetString(byteArray).Replace("\r\n", "\n").Split('\n');

                var retorno = new PecDadosImportacaoCatalogoEletronicoModel();
                retorno.ListaDeItens = new List<PecImportacaoCatalogoEletronicoModel>();
                retorno.ValorTotal = 0;
                retorno.LayoutImportacaoSelrozo = false;

                for (int i = parametrosIce.LinhasCabecalho; i < linhasArquivo.Length; i++)
                {
                    // Only lines that begin with the configured record identifier are parsed as
                    // parts; lines of any other record type are skipped.
                    if (linhasArquivo[i].StartsWith(parametrosIce.IdentificadorRegistroPecas))
                    {
                        var linhaPeca = this.InterpretaLinhaDoArquivoIce(linhasArquivo[i], parametrosIce, movimentaItem);
                        retorno.ListaDeItens.Add(linhaPeca);
                        retorno.ValorTotal += linhaPeca.ValorTotal;
                    }
                }

                retorno.TotalDeItens = retorno.ListaDeItens.Count;

                return retorno;
            }
        }

        /// <summary>
        /// Joins basket items to stock on company and stock code, so basket items whose code has no
        /// stock row are dropped; Revenda filters only the basket items.
        /// </summary>
        private List<PecImportacaoCatalogoEletronicoModel> ImportaItensSelrozoEpc(int empresa, int revenda, int codigoCesta)
        {
            var sql = @"SELECT PIE.ITEM_ESTOQUE CodigoItemEstoque,
                                PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                PIE.DES_ITEM_ESTOQUE DescricaoItemEstoque,
                                PIE.PRECO_PUBLICO_ATUAL ValorUnitario,
                                TEI.QTD_ITEM Quantidade,
                                (TEI.QTD_ITEM * PIE.PRECO_PUBLICO_ATUAL) ValorTotal
                            FROM PEC_ITEM_ESTOQUE PIE, TOY_EPC_ITEM TEI
                            WHERE TEI.EMPRESA = :empresa
                                AND TEI.REVENDA = :revenda
                                AND TEI.COD_CESTA = :codigoCesta
                                AND PIE.EMPRESA = TEI.EMPRESA
                                AND PIE.ITEM_ESTOQUE = TEI.ITEM_ESTOQUE";

            return DbContext.ObterLista<PecImportacaoCatalogoEletronicoModel>(sql, new { empresa, revenda, codigoCesta });
        }


        /// <summary>
        /// Picks the highest basket code for the branch that has no contact yet (null counts as 0),
        /// has at least one item and has no services; the ?? 0 turns "no such basket" into 0.
        /// </summary>
        private int AchaMaximoCodigoCesta(DTO.Models.Geral.IdentificadorBaseAtendimentoModel dadosImportacao)
        {
            return DbContext.ObterScalar<int?>(@"SELECT MAX(TEC.COD_CESTA) FROM TOY_EPC_CAPA TEC WHERE TEC.EMPRESA = :Empresa AND TEC.REVENDA = :Revenda 
                            AND COALESCE(TEC.CONTATO, 0) = 0
                            AND (SELECT COUNT(*) FROM TOY_EPC_ITEM TEI WHERE TEI.EMPRESA = TEC.EMPRESA AND TEI.REVENDA = TEC.REVENDA AND TEI.COD_CESTA = TEC.COD_CESTA) > 0
                            AND (SELECT COUNT(*) FROM TOY_EPC_SERVICO TES WHERE TES.EMPRESA = TEC.EMPRESA AND TES.REVENDA = TEC.REVENDA AND TES.COD_CESTA = TEC.COD_CESTA) = 0", dadosImportacao) ?? 0;
        }

        /// <summary>
        /// Fields are cut at 1-based inclusive positions: start 5 and end 12 become Substring(4,
        /// 8). Each line must reach the largest end position, or Substring throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private PecImportacaoCatalogoEletronicoModel InterpretaLinhaDoArquivoIce(string linha, PecParametroIceModel parametrosIce, MovimentaItemModulo movimentaItem)
        {
            // Quantity is parsed as a double with the current culture and becomes 0 if unparsable.
            // The value is read as integer cents after separators are removed: "12,50" becomes
            // "1250", then 12.50.
            var linhaInterpretada = new PecImportacaoCatalogoEletronicoModel()
            {
                ItemEstoquePub = this.TiraEspeciais(linha.Substring(parametrosIce.CodigoPecaInicio - 1, parametrosIce.CodigoPecaFim - parametrosIce.CodigoPecaInicio + 1)),
                Quantidade = double.TryParse(linha.Substring(parametrosIce.QuantidadeInicio - 1, parametrosIce.QuantidadeFim - parametrosIce.QuantidadeInicio + 1), out double quantidade) ? quantidade : 0,
                ValorUnitario = decimal.TryParse(this.TiraEspeciais(linha.Substring(parametrosIce.ValorInicio - 1, parametrosIce.ValorFim - parametrosIce.ValorInicio + 1)), out decimal valor) ? valor / 100 : 0,
            };

            // The stock lookup uses the company only, so the branch plays no part in matching the
            // public code.
            var dadosEstoque = this.AchaDadosDoEstoque(linhaInterpretada.ItemEstoquePub, parametrosIce.Empresa);

            if (dadosEstoque != null)
            {
                linhaInterpretada.CodigoItemEstoque = dadosEstoque.ItemEstoque;
                linhaInterpretada.DescricaoItemEstoque = dadosEstoque.DesItemEstoque;
                // 'P' replaces the file price with the current public price; any other setting
                // keeps the price read from the line.
                if (parametrosIce.ValorUtilizar == 'P')
                {
                    linhaInterpretada.ValorUnitario = dadosEstoque.PrecoPublicoAtual;
                }
                linhaInterpretada.QuantidadeDisponivel = movimentaItem.MovimentaItem(parametrosIce.Empresa, parametrosIce.Revenda, dadosEstoque.ItemEstoque, "DISPONIVEL", "BALCAO", 0.0);
            }
            else
            {
                // Unmatched parts still appear in the result with no stock code and zero
                // availability, and they still add to the total at the file price.
                linhaInterpretada.CodigoItemEstoque = null;
                linhaInterpretada.DescricaoItemEstoque = "NÃO CADASTRADO";
                linhaInterpretada.QuantidadeDisponivel = 0;
            }

            // Quantity is cast to decimal before multiplying: 12.50 times 3 gives 37.50.
            linhaInterpretada.ValorTotal = linhaInterpretada.ValorUnitario * (decimal)linhaInterpretada.Quantidade;

            return linhaInterpretada;
        }

        /// <summary>
        /// Matches on public code and company; the caller treats a null result as an unregistered
        /// part.
        /// </summary>
        private PecItemEstoqueModel AchaDadosDoEstoque(string itemEstoquePub, int empresa)
        {
            return DbContext.Obter<PecItemEstoqueModel>(@"SELECT PIE.ITEM_ESTOQUE as ItemEstoque,
                                    PIE.DES_ITEM_ESTOQUE as DesItemEstoque,
                                    PIE.PRECO_PUBLICO_ATUAL as PrecoPublicoAtual
                                FROM PEC_ITEM_ESTOQUE PIE
                                WHERE EMPRESA = :empresa AND ITEM_ESTOQUE_PUB = :itemEstoquePub ", new { empresa, itemEstoquePub });
        }

        /// <summary>
        /// Drops spaces, slashes, commas and periods and keeps every other character in order, so
        /// "12.345/6 7" becomes "1234567". Either switch's continue skips the append for its listed
        /// characters.
        /// </summary>
        private string TiraEspeciais(string textoOriginal)
        {
            string retorno = "";

            foreach (var caracter in textoOriginal)
            {
                switch (caracter)
                {
                    case ' ': continue;
                    case '/': continue;
                }
                switch (caracter)
                {
                    case ',': continue;
                    case '.': continue;
                }
                retorno += caracter;
            }

            return retorno;
        }

        /// <summary>
        /// Writes the contact and the current local time onto the basket, taking the key from
        /// identificacaoAtendimento and the basket code from catalogoEletronico. Once Contato is
        /// nonzero, AchaMaximoCodigoCesta stops selecting that basket, so calling this after an
        /// import keeps the next import from repeating it.
        /// </summary>
        public void AtualizaRegistroEpc(PecDadosImportacaoCatalogoEletronicoModel catalogoEletronico, DadosIdentificacaoAtendimentoModel identificacaoAtendimento)
        {
            DbContext.Execute("UPDATE TOY_EPC_CAPA SET CONTATO = :Contato, DTA_IMPORTACAO = :dataProcessamento WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND COD_CESTA = :CodigoCesta", new
            {
                CodigoCesta = catalogoEletronico.CodigoCesta,
                Empresa = identificacaoAtendimento.Empresa,
                Revenda = identificacaoAtendimento.Revenda,
                Contato = identificacaoAtendimento.Contato,
                dataProcessamento = DateTime.Now
            });
        }
    }
}
