/*
 * Lists the check-in PDFs kept on disk for a service order contact, serves one of them back as
 * bytes, and works out the transaction type for a service order. BtnCheckInClickListar finds the
 * check-in number, then gathers PDFs from up to four folders under the company's vehicle photo
 * directory, and BtnCheckInClickDownload only returns paths under those same four folder names.
 * ObterTransacaoOS picks one helper by service type. In each helper the OS's own transaction is
 * tried first, then a parameter value, and a non-empty department transaction overrides both. An
 * empty result falls back to the parts default transaction.
 */
using System;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Interfaces.Oficina;
using System.Collections.Generic;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.DTO.Responses.FluxoOficina.Agendamento;
using MelveLin.Geral;
using System.IO;
using System.Linq;
using MelveLin.Seguranca;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class OrdemServicoModulo : BaseModulo, IOrdemServicoModulo
    {
        public List<VincularDocumentosListaResponse> BtnCheckInClickListar(int empresa, int revenda, long contato, long? nroOs)
        {
            char? mobUtilizaCheckinPdf = new OfiParametroModulo().ObterRegistroOfiParametro(empresa, revenda).MobUtilizaCheckinPdf;
            var marca = new GerRevendaModulo().ObterMarca(empresa, revenda);
            var temHYU = (marca == "HYD" || marca == "HYU" || marca == "HYUN" || marca == "HMB" || marca == "RENNOTIA");
            // A null parameter becomes zero, which never equals 'S', so an unset parameter ends at
            // the final throw like an explicit 'N'.
            if ((mobUtilizaCheckinPdf ?? default(int)) == 'S')
            {
                const string sql = @"SELECT COALESCE(OS.NRO_CHECKIN, MC.NRO_CHECKIN) NRO_CHECKIN
                                FROM OFI_ORDEM_SERVICO OS
                                LEFT JOIN MOB_CHECKIN MC ON (OS.EMPRESA = MC.EMPRESA
                                                             AND OS.REVENDA = MC.REVENDA
                                                             AND OS.CONTATO = MC.CONTATO)
                                WHERE OS.EMPRESA = :empresa
                                  AND OS.REVENDA = :revenda
                                  AND OS.CONTATO = :contato";
                // The appended filter is on the LEFT JOINed table, so an OS row with no matching
                // MOB_CHECKIN row is dropped. Only a check-in marked imported can then supply the
                // number.
                const string sqlSemMarca = sql + " AND MC.IMPORTADO = 'S'";

                // The unfiltered query is used only when the brand is one of the five codes listed
                // above.
                var sqlformatado = temHYU ? sql : sqlSemMarca;

                long? nroCheckIn = DbContext.ObterScalar<long?>(sqlformatado, new { empresa, revenda, contato });

                if (nroCheckIn == null)
                {
                    throw new BeltaroException("Checkin não encontrado ou não finalizado.", null, 412);
                }

                var empModulo = new GerEmpresaModulo();
                var listPdfs = new List<VincularDocumentosListaResponse>();
                var diretorioFotos = empModulo.GetDirFotoVei(empresa);

                // Folders are scanned in a fixed order (check-in, contact, management sheet,
                // service order), and that order is the order of the returned list. For example,
                // check-in 123 is read from <photo dir>/CHECKINS/123.
                var caminho = Path.Combine(diretorioFotos, "CHECKINS", nroCheckIn.Value.ToString());
                if (Directory.Exists(caminho)) AdicionarArquivosPDF(caminho, ref listPdfs);

                //contato
                caminho = Path.Combine(diretorioFotos, "CONTATO", $"{empresa}.{revenda}", $"{contato}");
                if (Directory.Exists(caminho)) AdicionarArquivosPDF(caminho, ref listPdfs);

                //ficha gerenciamento
                if (nroOs != null)
                {
                    // The last two folders depend on an order number and are skipped when nroOs is
                    // null. In that case only check-in and contact PDFs can be found.
                    caminho = Path.Combine(diretorioFotos, "FICHAGERENCIAMENTO", $"{empresa}.{revenda}", $"{nroOs}");
                    if (Directory.Exists(caminho)) AdicionarArquivosPDF(caminho, ref listPdfs);
                }

                //diretorio ordem de servico
                if (nroOs != null)
                {
                    caminho = Path.Combine(diretorioFotos, "ORDEM_SERVICO", $"{empresa}.{revenda}", $"{nroOs}");
                    if (Directory.Exists(caminho)) AdicionarArquivosPDF(caminho, ref listPdfs);
                }

                // Finding a check-in number is not enough: if none of the folders exists or holds
                // a PDF, the call fails with 412.
                if(listPdfs.Count > 0)
                {
                    return listPdfs;
                }
                else
                {
                    throw new BeltaroException("PDF do checkin não encontrado.", null, 412);
                }
            }
            throw new BeltaroException("Parametro [MOB_UTILIZA_CHECKIN_PDF] desmarcado, funcionalidade em desenvolvimento", null, 412);
        }

        /// <summary>
        /// Walks every subfolder of caminho and appends each PDF to the caller's list, without
        /// removing duplicates.
        /// </summary>
        private void AdicionarArquivosPDF(string caminho, ref List<VincularDocumentosListaResponse> listArquivos)
        {
            var diretorios = Directory.GetFiles(caminho, "*", SearchOption.AllDirectories);
            foreach (var diretorio in diretorios)
            {
                // Both checks are case-sensitive. A name containing "Temp" is still kept, and a
                // file ending in ".PDF" is not listed.
                if(Path.GetFileName(diretorio).Contains("temp")) continue;
                if (Path.GetExtension(diretorio) != ".pdf") continue;

                var item = new VincularDocumentosListaResponse
                {
                    Caminho = diretorio,
                    NomeArquivo = Path.GetFileName(diretorio),
                };
                listArquivos.Add(item);
            }
        }

        public byte[] BtnCheckInClickDownload(string caminhoCompleto)
        {
            // Only files under the folders BtnCheckInClickListar reads, in some company's photo folder.
            var caminho = string.IsNullOrEmpty(caminhoCompleto) ? "" : Path.GetFullPath(caminhoCompleto);
            // Every company's photo root is loaded, not only the caller's. A path is accepted if
            // it sits under any of them.
            var pastas = DbContext.ObterLista<string>("SELECT DIR_FOTO_VEI FROM GER_EMPRESA WHERE DIR_FOTO_VEI IS NOT NULL");
            // GetFullPath resolves "." and ".." segments before the comparison. The appended
            // separator means a sibling folder such as CHECKINS2 does not match the CHECKINS
            // prefix.
            if (!pastas.Exists(pasta => new[] { "CHECKINS", "CONTATO", "FICHAGERENCIAMENTO", "ORDEM_SERVICO" }
                    .Any(subPasta => caminho.StartsWith(Path.GetFullPath(Path.Combine(pasta, subPasta)) + Path.DirectorySeparatorChar))))
                throw new BeltaroException("Arquivo não encontrado!", null, 412);
            // Existence is checked on the string as received, while the prefix test above used its
            // resolved form.
            if(!File.Exists(caminhoCompleto)) throw new BeltaroException("Arquivo não encontrado!", null, 412);
            try
            {
                // The file is read from the path that SegurancaArquivos returns, not from
                // caminhoCompleto directly, and only when IsValid is true.
                SegurancaArquivos arquivos = new SegurancaArquivos(Path.GetDirectoryName(caminhoCompleto), Path.GetFileName(caminhoCompleto));
                if(arquivos.IsValid == true)
                {
                    return File.ReadAllBytes(arquivos.CaminhoSeguro);
                }
                else
                {
                    throw new BeltaroException("Erro ao fazer o download do arquivo", null, 412);
                }
            }
            catch (System.Exception ex)
            {
                // Every exception in the block, including the 412 one thrown just above, is
                // rethrown as a new BeltaroException carrying only its message. The 412 argument
                // is not passed again.
                throw new BeltaroException(ex.Message ?? "");
            }
        }

        public string ObterTransacaoOS(int empresa, int revenda, int nroOs, char tipoServicoOs)
        {
            // A missing order fails here, before the contact, department and parameter lookups
            // run.
            var ordemServico = ofiOrdemServicoModulo.ObterOrdemServicoSimplificado(empresa, revenda, nroOs);
            if (ordemServico == null)
                throw new BeltaroException("Ordem de Serviço não encontrada.", null, 412);

            var codigoContato = ofiOrdemServicoModulo.ObterContato(empresa, revenda, nroOs);
            var departamento = ofiAtendimentoModulo.ObterDepartamentoAtendimento(empresa, revenda, codigoContato);
            // The department comes from the OS's contact through the attendance record. Its
            // transaction type is handed to each helper, where a non-empty value takes precedence.
            var transacaoDepartamento = GerDepartamentoModulo.RetornaTipoTransacaoDepartamento(empresa, revenda, departamento);

            var ofiParamModel = new OfiParametroBaseModel
            {
                Empresa = empresa,
                Revenda = revenda,
            };
            var parametro = new OfiParametroModulo().ObterRegistroOfiParametro(ofiParamModel);

            var transacao = string.Empty;

            // 'F' and 'H' (and any unlisted code) leave transacao empty, so they always get the
            // default below.
            switch (tipoServicoOs)
            {
                case 'G':
                    transacao = ObterTransacaoGarantia(empresa, revenda, nroOs, ordemServico.TransacaoGarantia, transacaoDepartamento);
                    break;
                case 'I':
                    transacao = ObterTransacaoInterna(empresa, revenda, nroOs, ordemServico, parametro, transacaoDepartamento);
                    break;
                case 'E':
                    // External and review orders share one helper and differ only in which OS
                    // field they pass. Both fall back to the same external-transaction parameter.
                    transacao = ObterTransacaoExterna(parametro.TipoTransacaoExt, ordemServico.TransacaoExterna, transacaoDepartamento);
                    break;
                case 'R':
                    transacao = ObterTransacaoExterna(parametro.TipoTransacaoExt, ordemServico.TransacaoRevisao, transacaoDepartamento);
                    break;
                case 'F':
                    break;
                case 'H':
                    break;
            }

            // Catches both an unmatched service type and any helper that ended with null or empty.
            if (string.IsNullOrEmpty(transacao))
                transacao = PecParametroModulo.ObterTipoTransacaoPadrao(empresa, revenda);

            return transacao;
        }

        private string ObterTransacaoGarantia(int empresa, int revenda, int nroOs, string transacaoOs, string transacaoDepto)
        {
            // The warranty lookup runs whenever the OS field is empty, even if the department
            // value is about to replace it.
            var transacao = string.IsNullOrEmpty(transacaoOs) ?
                ofiOrdemServicoModulo.TransacaoMVPParaNFGarantia(empresa, revenda, nroOs, "SERVICO") : transacaoOs;

            if (!string.IsNullOrEmpty(transacaoDepto))
                transacao = transacaoDepto;

            return transacao;
        }

        private string ObterTransacaoExterna(string transacaoParametro, string transacaoOs, string transacaoDepto)
        {
            var transacao = string.IsNullOrEmpty(transacaoOs) ? transacaoParametro : transacaoOs;

            if (!string.IsNullOrEmpty(transacaoDepto))
                transacao = transacaoDepto;

            return transacao;
        }

        private string ObterTransacaoInterna(int empresa, int revenda, int nroOs, OfiOrdemServicoModel ordemServico, OfiParametroCompletoModel parametro, string transacaoDepto)
        {
            var transacao = string.Empty;

            // When NFVeiculoOSINT is 'S', the internal OS parameter is returned as is, and the
            // department transaction is not consulted.
            if (ordemServico.NFVeiculoOSINT == 'S')
                transacao = parametro.TipoTransOsint;
            else if (parametro.UtilizaControleCategoriaOs == 'S')
                transacao = ObterTransacaoInternaPorCategoriaOs(empresa, revenda, ordemServico.CategoriaOS, parametro.TipoTransacaoInt, transacaoDepto);
            else transacao = ObterTransacaoInternaPadrao(empresa, revenda, nroOs, ordemServico, parametro, transacaoDepto);

            return transacao;
        }

        private string ObterTransacaoInternaPorCategoriaOs(int empresa, int revenda, int categoriaOs, string tipoTransacaoInt, string transacaoDepto)
        {
            // The category's transaction wins over the internal parameter, and the department wins
            // over both.
            var transacao = ofiCategoriaOSModulo.ObterTransacaoPorCategoriaOS(empresa, revenda, categoriaOs);

            transacao = string.IsNullOrEmpty(transacao) ? tipoTransacaoInt : transacao;

            if (!string.IsNullOrEmpty(transacaoDepto))
                transacao = transacaoDepto;

            return transacao;
        }

        private string ObterTransacaoInternaPadrao(int empresa, int revenda, int nroOs, OfiOrdemServicoModel ordemServico, OfiParametroCompletoModel parametro, string transacaoDepto)
        {

            // Later steps overwrite earlier ones, so order matters. Example: OS field empty,
            // parameter "X" and department "Y" give "Y". If OrdemProducao is 'S', the
            // industrialization result replaces "Y", even when that result is empty.
            var transacao = string.IsNullOrEmpty(ordemServico.TransacaoInterna) ? parametro.TipoTransacaoInt : ordemServico.TransacaoInterna;

            if (!string.IsNullOrEmpty(transacaoDepto))
                transacao = transacaoDepto;

            if (ordemServico.OrdemProducao == 'S')
                transacao = ObterTransacaoIndustrializacao(empresa, revenda, nroOs, parametro);

            // The recap flag ('P' or 'S') is applied last, so this generic parameter outranks the
            // department and industrialization values.
            if (ordemServico.OsRecapagemAlvodor == 'P' || ordemServico.OsRecapagemAlvodor == 'S')
                transacao = new FuncoesGerais().ObterParametro(empresa, revenda, "ABE_OS_TIPO_TRANSACAO_PECAS", "JUN_PARAMETRO");

            return transacao;
        }

        private string ObterTransacaoIndustrializacao(int empresa, int revenda, int nroOs, OfiParametroCompletoModel parametro)
        {
            // A transaction tied to the production order comes first. The type-based parameters
            // are only consulted when that lookup is empty.
            var transacao = ofiIndustrializacaoModulo.BuscaTransacaoPorOP(empresa, revenda, nroOs);
            if (string.IsNullOrEmpty(transacao))
            {
                var tipoIndu = ofiOrdemServicoModulo.ObterTipoIndustrializacao(empresa, revenda, nroOs);
                // Only types "1", "2" and "3" map to a parameter, and only a non-empty one is
                // used. Any other type returns the empty lookup result, which ObterTransacaoOS
                // replaces with the default.
                if (tipoIndu == "1" && !string.IsNullOrEmpty(parametro.TipoTransacaoIndPro))
                    transacao = parametro.TipoTransacaoIndPro;
                if (tipoIndu == "2" && !string.IsNullOrEmpty(parametro.TipoTransacaoIndEnc))
                    transacao = parametro.TipoTransacaoIndEnc;
                if (tipoIndu == "3" && !string.IsNullOrEmpty(parametro.TipoTransacaoIndMon))
                    transacao = parametro.TipoTransacaoIndMon;
            }
            return transacao;
        }
    }
}
