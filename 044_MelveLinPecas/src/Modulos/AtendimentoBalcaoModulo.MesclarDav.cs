/*
 * Lets a counter service take over item lines from another service. The first method lists the
 * chosen service's lines, keyed as "stock item;line" entries joined by commas, for multiple
 * choice. MesclarDAV parses that same format to move the lines. It first checks both services,
 * then reassigns each parsed line to the destination service with a new line number after its
 * current last one. Finally it totals both services.
 */
using MelveLin.DTO.Models.Atendimentos;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using System;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Merging the items (DAV) of another counter service of the same client into the service.
    /// </summary>
    public partial class AtendimentoBalcaoModulo
    {
        /// <summary>
        /// The items of the service chosen (model.Contato) to pick for the merge, keyed "stock item;line".
        /// </summary>
        public SelRegistro ItensDoContatoSelecionadoParaMesclarDAV(SelRegistroModel model)
        {
            // Only the lines of service model.Contato are listed, in line order; their first two
            // columns become the selection key.
            string sql = $@"SELECT PP.ITEM_ESTOQUE, PP.ORDEM, PIE.ITEM_ESTOQUE_PUB, PIE.DES_ITEM_ESTOQUE, PP.QUANTIDADE, PP.VAL_TOTAL
                              FROM PEC_PECA_BALCAO PP
                             INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = PP.EMPRESA AND PIE.ITEM_ESTOQUE = PP.ITEM_ESTOQUE)
                             WHERE PP.EMPRESA = {model.Empresa}
                               AND PP.REVENDA = {model.Revenda}
                               AND PP.ATENDE_BALCAO = {model.Contato}
                             ORDER BY PP.ORDEM";

            // The key columns "Item;Ordem" with field separator ";" and record separator ","
            // produce exactly the text that MesclarDAV splits, such as "120;1,340;2".
            var selRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Item;Ordem",
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                fCommandText = sql,
                Colunas = new[] { "Item", "Ordem", "Código", "Descrição", "Quantidade", "Valor" },
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = model.Selecionados ?? ""
            };
            // The query runs here before the selector is returned; the MovimentoItem builder
            // returns its selector without calling execute.
            selRegistro.execute();
            return selRegistro;
        }

        /// <summary>
        /// Moves the items chosen ("stock item;line" separated by commas) of the service ContatoSelecionado into the
        /// service (model.Contato), after its last line, and brings the totals of both up to date.
        /// </summary>
        public void MesclarDAV(MesclarDAVModel model)
        {
            // A null, empty or whitespace-only selection is refused with a warning before any
            // check or update runs.
            if (string.IsNullOrWhiteSpace(model.Selecionados))
            {
                throw new BeltaroException("Nenhum item selecionado para mesclar.", "", null, CodigoStatusWarning);
            }

            // Both services are checked before the first update, so a throw from either leaves
            // every row where it was.
            selPecaPai.VerificaAtendimentoJaEnviadoAoCaixa(model.Empresa, model.Revenda, model.Contato, false);
            selPecaPai.VerificaAtendimentoJaEnviadoAoCaixa(model.Empresa, model.Revenda, model.ContatoSelecionado, false);

            const string sql = @"UPDATE PEC_PECA_BALCAO
                                    SET ATENDE_BALCAO = :contatoDestino,
                                        ORDEM = :novaOrdem
                                  WHERE EMPRESA = :empresa
                                    AND REVENDA = :revenda
                                    AND ATENDE_BALCAO = :contatoOrigem
                                    AND ITEM_ESTOQUE = :itemEstoque
                                    AND ORDEM = :ordem";

            int ultimaOrdem = ObterUltimaOrdemPecPecaBalcao(model.Empresa, model.Revenda, model.Contato);
            foreach (string registro in model.Selecionados.Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] campos = registro.Split(';');
                // Entries with fewer than two fields or a non-integer field, such as "abc;3" or
                // "12", are skipped silently; fields after the second are ignored.
                if (campos.Length < 2 || !int.TryParse(campos[0], out int itemEstoque) || !int.TryParse(campos[1], out int ordem))
                {
                    continue;
                }

                // The increment comes after the skip, so malformed entries consume no line number.
                ultimaOrdem++;
                // The WHERE clause keeps the source service, stock item and old line, so only that
                // one row of ContatoSelecionado is moved to model.Contato.
                DbContext.Execute(sql, new
                {
                    contatoDestino = model.Contato,
                    novaOrdem = ultimaOrdem,
                    empresa = model.Empresa,
                    revenda = model.Revenda,
                    contatoOrigem = model.ContatoSelecionado,
                    itemEstoque,
                    ordem
                });
            }

            // Both services are totalled because one gained rows and the other lost them.
            Totaliza(model.Empresa, model.Revenda, model.Contato);
            Totaliza(model.Empresa, model.Revenda, model.ContatoSelecionado);
        }
    }
}
