/*
 * Builds a semicolon-separated CSV price list of parts for one company and dealership, and
 * schedules that build through a process queue rather than running it directly.
 * InsereGeracaoArquivoFilaProcesso first refuses if a run is already pending or running, then
 * stores the serialized request in a queue entry that names GeraArquivo as the function to run.
 * GeraArquivo reads the parts with RetornaDadosPecas, looks up available stock for each item, and
 * writes one line per part under a fixed header.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.DTO.Models.Custom;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.RelatoriosApollo;
using MelveLin.DTO.Models.Fabrica.GM;
using Newtonsoft.Json;

namespace MelveLin.Application.Fabrica.GM.Especiais
{
    public class GeraArquivoPrecosPecasModulo : BaseModulo
    {
        public string InsereGeracaoArquivoFilaProcesso(GeraArquivoPrecosPecasRequest request)
        {
            // The returned string is ignored. Only the exceptions matter here: a new request is
            // rejected with status 412 while an earlier one is still queued or running.
            VerificarSituacaoProcessamento();

            // The DLL and function names must match the strings used in ObterInfoUltimaRequisicao
            // and VerificarSituacaoProcessamento, because those lookups find entries by this pair.
            // Status P marks the entry as pending, and the whole request is stored as JSON in
            // ParametroRelatorio.
            GerFilaProcessoModel insereFilaProcesso = new()
            {
                NomeDll = "MelveLinPrincipal",
                NomeFuncao = "MelveLin.Fabrica.GM.Modulo.Especiais.GeraArquivoPrecosPecasModulo.GeraArquivo",
                DataSolicitacao = DateTime.Now,
                DataExecucao = null,
                Status = "P",
                Usuario = request.Usuario,
                NomeRelatorio = null,
                ParametroRelatorio = JsonConvert.SerializeObject(request)
            };

            new GerFilaProcessoModulo().Insere(insereFilaProcesso);

            return "Processo de geração do arquivo inserido na fila de Processos!";
        }

        public void GeraArquivo(GeraArquivoPrecosPecasRequest request)
        {
            List<GeraArquivoPrecosPecasResult> resultSel = RetornaDadosPecas(request);

            string nomeArquivo = request.NomeArquivo + ".csv";
            string destinoArquivoCompleto = Path.Combine(request.DestinoArquivo, nomeArquivo);
            string header = "CODIGO;QTD;MARCA;TIPO;PRECO;DESCRICAO;LIVRE;LINK;APLIC;COD SIM" + Environment.NewLine;

            // The header is written first through SalvaArquivo as UTF-8 bytes, and GetBytes adds
            // no byte-order mark. The stream below then opens the same path in Append mode, so the
            // data rows follow the header.
            FileUtils.SalvaArquivo(request.DestinoArquivo, nomeArquivo, Encoding.UTF8.GetBytes(header));

            MovimentaItemModulo modulo = new MovimentaItemModulo();
            using (FileStream gravaArquivo = new FileStream(destinoArquivoCompleto, FileMode.Append, FileAccess.Write))
            {
                // The stream is already past the header, so StreamWriter does not emit a UTF-8
                // preamble in the middle of the file.
                using (StreamWriter gravaArquivoTexto = new StreamWriter(gravaArquivo, Encoding.UTF8))
                {
                    foreach (GeraArquivoPrecosPecasResult itemLido in resultSel)
                    {
                        // Parts whose group has GRUPO_DA_MONTADORA 'S' are labelled GENUINA. Any
                        // other value, including a blank, gives GENERICA.
                        string sOrigem = itemLido.GrupoDaMontadora == 'S' ? "GENUINA" : "GENERICA";
                        // These three values are fixed, so the LIVRE and COD SIM columns are
                        // always empty and LINK always holds a single space.
                        string sPrefixo = "";
                        string sMascara = " ";
                        string sCodSim = "";

                        // Stock is queried one item at a time inside the loop, so the number of
                        // calls grows with the number of parts returned.
                        double estoqueDisponivel = modulo.MovimentaItem(request.Empresa, request.Revenda, itemLido.ItemEstoque, "DISPONIVEL", "BALCAO", 0);

                        String itemEstoquePub = CNPUtils.LimpaString(itemLido.ItemEstoquePub);
                        String marca = CNPUtils.LimpaString(itemLido.Marca);
                        String desItemEstoque = CNPUtils.LimpaString(itemLido.DesItemEstoque);
                        String utilizacaoItem = CNPUtils.LimpaString(itemLido.UtilizacaoItem);
                        
                        // The fields follow the header order, and each is passed to Copy with
                        // start 1 and a maximum width. ToString("F2") uses the current culture, so
                        // 12.5 becomes 12.50 or 12,50 depending on the server settings. The text
                        // fields are written unquoted.
                        var linhaArquivo = CNPUtils.Copy(itemEstoquePub, 1, 30) + ";" +
                                           CNPUtils.Copy(estoqueDisponivel.ToString("F2"), 1, 5) + ";" +
                                           CNPUtils.Copy(marca, 1, 20) + ";" +
                                           CNPUtils.Copy(sOrigem, 1, 10) + ";" +
                                           CNPUtils.Copy(itemLido.PrecoPublicoAtual.ToString("F2"), 1, 10) + ";" +
                                           CNPUtils.Copy(desItemEstoque, 1, 100) + ";" +
                                           CNPUtils.Copy(sPrefixo, 1, 10) + ";" +
                                           CNPUtils.Copy(sMascara, 1, 100) + ";" +
                                           CNPUtils.Copy(utilizacaoItem, 1, 100) + ";" +
                                           CNPUtils.Copy(sCodSim, 1, 100);
                        gravaArquivoTexto.WriteLine(linhaArquivo);
                    }
                }
            }
        }

        private List<GeraArquivoPrecosPecasResult> RetornaDadosPecas(GeraArquivoPrecosPecasRequest request)
        {
            // Only items linked to the requested company and dealership in PEC_ITEM_REVENDA are
            // listed. The price comes from the price-table row whose table is set as
            // PRECO_PUBLICO_ATUAL in PEC_PARAMETRO for that dealership. When no such row exists,
            // COALESCE falls back to the item's own PRECO_PUBLICO_ATUAL, and the subquery must
            // yield at most one row.
            var sqlSelect = @"SELECT
	                    PIE.ITEM_ESTOQUE ItemEstoque,
	                    PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
	                    PIE.MARCA Marca,
	                    PIE.DES_ITEM_ESTOQUE DesItemEstoque,
	                    coalesce((
	                    select
		                    PRECO
	                    from
		                    PEC_TABELA_PRECO_ITEM ZZY
	                    inner join PEC_PARAMETRO PPZ on
		                    (PPZ.EMPRESA = ZZY.EMPRESA
			                    and PPZ.REVENDA = :Revenda
			                    and PPZ.PRECO_PUBLICO_ATUAL = ZZY.TABELA)
	                    where
		                    ZZY.EMPRESA = PIE.EMPRESA
		                    and ZZY.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE),
	                    PIE.PRECO_PUBLICO_ATUAL) PrecoPublicoAtual,
	                    SUBSTRING( PIE.UTILIZACAO_ITEM, 1, 100) UtilizacaoItem,
	                    PG.GRUPO_DA_MONTADORA GrupoDaMontadora
                    FROM
	                    PEC_ITEM_REVENDA PIR,
	                    PEC_ITEM_ESTOQUE PIE,
	                    PEC_GRUPO PG
                    WHERE
	                    PIR.EMPRESA = :Empresa
	                    AND PIR.REVENDA = :Revenda
	                    AND PIR.EMPRESA = PIE.EMPRESA
	                    AND PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
	                    AND PG.EMPRESA = PIE.EMPRESA
	                    AND PG.GRUPO = PIE.GRUPO";
            // The request object is passed as the parameter source for :Empresa and :Revenda.
            return DbContext.ObterLista<GeraArquivoPrecosPecasResult>(sqlSelect, request);
        }

        public GerFilaProcessoModel ObterInfoUltimaRequisicao()
        {
            var filaProcesso = new GerFilaProcessoModulo();
            // The arguments here go DLL first, then function, which is the reverse of the order
            // used by ConsultaExecucaoPendente below.
            GerFilaProcessoModel infosProcesso = filaProcesso.ObterInfoUltimaRequisicao("MelveLinPrincipal", "MelveLin.Fabrica.GM.Modulo.Especiais.GeraArquivoPrecosPecasModulo.GeraArquivo");

            return infosProcesso;
        }

        public static string VerificarSituacaoProcessamento()
        {
            ConsultaProcessoItemModel verificarPendente = new GerFilaProcessoModulo()
              .ConsultaExecucaoPendente("MelveLin.Fabrica.GM.Modulo.Especiais.GeraArquivoPrecosPecasModulo.GeraArquivo",
                                        "MelveLinPrincipal");

            // A null result means no entry for this pair was found. Any status other than P or R
            // passes, so such an entry does not block a new request.
            if (verificarPendente != null)
            {
                if (verificarPendente.Status == 'P')
                    throw new BeltaroException("Geração do arquivo de Preços de Peças está atualmente na fila para ser processado, e será executado em breve!", null, 412);

                if (verificarPendente.Status == 'R')
                    throw new BeltaroException("Geração do arquivo de Preços de Peças está em execução!", null, 412);
            }

            return "Nenhum processamento de arquivo de Preços de Peças está sendo executado no momento!";
        }
    }
}
