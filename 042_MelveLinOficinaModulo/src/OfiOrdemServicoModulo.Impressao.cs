/*
 * Builds service-order printouts and a service-order listing report. GeraImpressaoOS reads the
 * order header and checks whether the order may be changed. It then loads the dealer's print
 * parameters and, depending on the special form code, either stops to ask the caller for missing
 * choices or fills a model for the ImprimirOrdemServico report; form 13 yields a zip of several
 * reports. GeraImpressaoOSLornerenMotos puts a Lorneren motorcycle printout in front of that
 * result, and NroOSExitQuestionario uses the same throw-and-retry question round trip when clients
 * differ. GeraRelatorio needs PopulaDataSet to fill the shared DataSet before it renders the
 * listing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using Dapper;
using MelveLin.DTO.Interfaces.Mobile;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Fabrica.Lorneren;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.BeltaroAutoIntegrador;
using MelveLin.DTO.Responses.Fabrica;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Chrysler;
using MelveLin.Fabrica.Ralretor;
using MelveLin.Fabrica.Ford;
using MelveLin.Fabrica.Lorneren;
using MelveLin.Fabrica.Drabetix;
using MelveLin.Fabrica.Renault;
using MelveLin.Fabrica.Selrozo;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiOrdemServicoModulo : BaseModulo, IOfiOrdemServicoModulo
    {
        /// <summary>
        /// Returns vehicle, client, model, driver, category and contact data for an order, and
        /// reconciles the caller's client with the order's client through a question round trip. A
        /// first call with no answer throws a yes/no dialog, a repeat call answering "S" returns
        /// the data, and any other answer fails with 412.
        /// </summary>
        public DadosOrdemServicoModel NroOSExitQuestionario(NroOSExitQuestionarioRequest request)
        {
            // A null order number skips the query entirely and fails with 412 in the else branch.
            if (request.NrOS != null)
            {
                // Chains order, visit, contact, model, seller, department, category, owner card
                // and follow-up card; owner and follow-up rows match on the contact's chassis, and
                // the model comes from the follow-up row. Any broken link in the chain drops the
                // row and surfaces as the not-found error below. Empresa, Revenda and NrOS bind by
                // name from the request.
                string sql = @"select AD.PLACA Placa,                               
                                    AD.CHASSI Chassi,                             
                                    CO.CLIENTE Cliente,                           
                                    MO.DES_MODELO DesModelo,                           
                                    OFP.NOME_USUARIO Condutor,                                              
                                    OCO.DES_CATEGORIA DesCategoria,                     
                                    CO.CONTATO Contato,
                                    CO.FORMA_CONTATO FormaContato
                              from  OFI_ORDEM_SERVICO   OS,                 
                                    OFI_ATENDIMENTO     AD,                 
                                    CAC_CONTATO         CO,                  
                                    VEI_MODELO          MO,                  
                                    FAT_VENDEDOR        VE,                 
                                    GER_DEPARTAMENTO    DE,                  
                                    OFI_CATEGORIA_OS   OCO,
                                    OFI_FICHA_PROPRIETARIO OFP,
                                    OFI_FICHA_SEGUIMENTO OFS
                              where OS.CONTATO         = AD.CONTATO         
                              and   OS.EMPRESA         = AD.EMPRESA         
                              and   OS.REVENDA         = AD.REVENDA         
                              and   OS.EMPRESA         = CO.EMPRESA          
                              and   OS.REVENDA         = CO.REVENDA          
                              and   OS.CONTATO         = CO.CONTATO          
                              and   AD.EMPRESA         = MO.EMPRESA          
                              and   OFS.MODELO         = MO.MODELO          
                              and   AD.EMPRESA         = VE.EMPRESA          
                              and   AD.REVENDA         = VE.REVENDA          
                              and   AD.VENDEDOR        = VE.VENDEDOR         
                              and   AD.EMPRESA         = DE.EMPRESA          
                              and   AD.REVENDA         = DE.REVENDA          
                              and   AD.DEPARTAMENTO    = DE.DEPARTAMENTO     
                              and   OCO.EMPRESA        = OS.EMPRESA          
                              and   OCO.REVENDA        = OS.REVENDA     
                              and   OCO.CATEGORIA_OS   = OS.CATEGORIA_OS
                              and   OFP.CHASSI 		   = CO.CHASSI
                              and 	OFS.CHASSI 		   = CO.CHASSI
                              and   OS.EMPRESA         = :Empresa
                              and   OS.REVENDA         = :Revenda
                              and   OS.NRO_OS          = :NrOS ";

                var osCheckinDados = base.DbContext.Obter<DadosOrdemServicoModel>(sql, request);

                if (osCheckinDados == null)
                {
                    throw new BeltaroException("Ordem de Serviço não encontrada.", statusCode: 412);
                }

                // The comparison runs only when the caller sends a client: request client 10
                // against order client 12 raises the question, while no client returns the data
                // directly.
                if (request.Cliente.HasValue && request.Cliente != osCheckinDados.Cliente)
                {
                    if (string.IsNullOrEmpty(request.PerguntaClienteDiferenteOS))
                    {
                        string mensagemPergunta = @"Cliente da O.S. é diferente do cliente da resposta.
                                                                                           Você deseja alterar o cliente para o mesmo da O.S. ?";

                        var dialogConfirmation = ConfiguracoesComunsDeDialogo.PerguntaSimNao(mensagemPergunta);

                        // Throws instead of returning so the caller can show the dialog and call
                        // again with PerguntaClienteDiferenteOS filled; 208 and the dialog travel
                        // inside the exception.
                        throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", dialogConfirmation);
                    }
                    else if (request.PerguntaClienteDiferenteOS == "S")
                    {
                        // Answering "S" only returns the order's data; nothing here writes a new
                        // client.
                        return osCheckinDados;
                    }
                    else
                    {
                        throw new BeltaroException("Cliente não alterado!", statusCode: 412);
                    }
                }

                return osCheckinDados;
            }
            else
                throw new BeltaroException("Nenhum numero de Ordem de Serviço selecionado!", statusCode: 412);
        }

        /// <summary>
        /// Stops printing with 412 when the dealer has both Homologacao and UsaPAFECF and
        /// VerificaSePodeAlterarOS refuses. That call fills msgConfirmacao through ref, and the
        /// text becomes the error message. Outside that combination no check runs.
        /// </summary>
        private void ValidaAlterarOs(ImprimirOrdemServicoParametrosModel pParametros, ImprimirOrdemServicoModel parametrosImpressao)
        {
            ListaBotõesTelaManutencaoOrdemServico lstBtn = InicializaListaBotõesTelaManutencaoOrdemServico(null);
            GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();
            // The check runs on a new module instance, not on this one.
            OfiOrdemServicoModulo _ordemServico = new OfiOrdemServicoModulo();
            string msgConfirmacao = "";

            if (gerRevendaModulo.Homologacao(pParametros.Empresa, pParametros.Revenda) && (gerRevendaModulo.UsaPAFECF(pParametros.Empresa, pParametros.Revenda)))
                if (!(_ordemServico.VerificaSePodeAlterarOS(ref lstBtn, ref msgConfirmacao, pParametros.Empresa, pParametros.Revenda, pParametros.NroOS, parametrosImpressao.NroContato)))
                    throw new BeltaroException(msgConfirmacao, statusCode: 412);
        }

        /// <summary>
        /// Fills the report model and returns one generated file, or for form 13 without pSomenteOS
        /// a zip of several reports. When the chosen form needs a choice the caller did not send,
        /// the call ends with a 412 or a confirmation exception, so callers repeat it with the
        /// value filled. Form checks run in sequence, so a caller may need several retries to
        /// supply every missing answer.
        /// </summary>
        public RelatorioBeltaroAutoIntegradorResponseModel GeraImpressaoOS(ImprimirOrdemServicoParametrosModel pParametros, bool pSomenteOS = false)
        {
            int clienteNF = 0;

            string pSql = @"Select  DTA_EMISSAO DataOSDT,
                                    CONTATO NroContato,
                                    CUPOM_REVISAO_LORNEREN CupomRevisaoLorneren,
                                    CATEGORIA_OS CategoriaOS
                            From OFI_ORDEM_SERVICO
                            Where EMPRESA = :Empresa
                                and REVENDA = :Revenda
                                and NRO_OS = :NroOS";

            // Reads emission date, contact, Lorneren coupon flag and category. ValidaAlterarOs
            // needs the contact number.
            ImprimirOrdemServicoModel dados = base.DbContext.Obter<ImprimirOrdemServicoModel>(pSql, pParametros);

            if (dados == null)
                throw new BeltaroException(string.Format("[Erro 2572] Ordem de serviço [{0}] não cadastrada.", pParametros.NroOS), statusCode: 412);

            // Runs before any print option is read, so a blocked order fails before any question
            // is asked.
            ValidaAlterarOs(pParametros, dados);

            // pSomenteOS also forces AguardaImpressao on the request, which reaches the report
            // through the parameters model built from pParametros.
            if (pSomenteOS) //define se somente aguarda impressão da os
                pParametros.AguardaImpressao = true;


            var osParametroModulo = new OfiParametroModulo();
            OfiParametroImpressaoOSModel dadosOfiParametro = osParametroModulo.ObterParametrosImpressaoOS(empresa: pParametros.Empresa, revenda: pParametros.Revenda);

            // Form code 22 is refused outright with guidance to pick another form.
            if (dadosOfiParametro.CodOSEspecial.Equals(22))
            {
                throw new BeltaroException("Revendas Hyundai devem utilizar o [Formulário Padrão Hyundai 2].\r\nPara alterá-lo, acesse Oficina > Parâmetros > Módulos > Aba O.S. > Subaba Modelos e selecione o formulário correto.", statusCode: 412);
            }

            // A Lorneren revision coupon with no configured FatDebitoRevisaoLorneren needs a client for
            // the invoice. Null and 0 are both treated as missing. The value ends up in
            // FabricanteGarantia, which stays 0 in every other case.
            if (dados.CupomRevisaoLorneren == "S" && string.IsNullOrEmpty(dadosOfiParametro.FatDebitoRevisaoLorneren))
            {
                // Example: ClienteNF null or 0 fails here; 4521 passes and is stored as
                // FabricanteGarantia.
                if ((pParametros.ClienteNF ?? 0) == 0)
                    throw new BeltaroException("Necessário informar o cliente para emissão da nota fiscal.", statusCode: 412);

                clienteNF = (int)pParametros.ClienteNF;
            }

            dados.Empresa = pParametros.Empresa;
            dados.Revenda = pParametros.Revenda;
            dados.Marca = gerRevendaModulo.ObterMarca(pParametros.Empresa, pParametros.Revenda, null);
            // The user id comes from the request context and is then used to look up the login
            // name.
            dados.Usuario = Convert.ToInt32(ContextRequest.ContextUser());
            dados.DataProcessamentoDT = DateTime.Now;
            dados.LoginUsuario = new UsuariosModulo().BuscarLoginUsuario(dados.Usuario).Login;
            dados.CodigoOSEspecial = dadosOfiParametro.CodOSEspecial;
            dados.TipoItens = pParametros.TipoItens;

            // Yields "S" when any requested item type is "G"; a null TipoItens gives "N" because
            // the null-conditional result is not true.
            dados.OSGarantia = pParametros.TipoItens?.Exists(t => t == "G") == true ? "S" : "N";
            dados.FabricanteGarantia = clienteNF;
            dados.NroOS = pParametros.NroOS;

            dados.TipoOS = 0;
            dados.Reimpressao = pParametros.Reimpressao;

            // Form codes 3, 8, 10, 12, 20 and 21 need a yes/no for printing authorized parts and
            // services. A null answer throws a confirmation exception carrying the dialog, so the
            // caller can ask and retry.
            if (dadosOfiParametro.CodOSEspecial == 3 || dadosOfiParametro.CodOSEspecial == 8 || dadosOfiParametro.CodOSEspecial == 10 || dadosOfiParametro.CodOSEspecial == 12 || dadosOfiParametro.CodOSEspecial == 20 || dadosOfiParametro.CodOSEspecial == 21)
            {
                if (pParametros.ImprimirPecasServicos == null)
                {
                    string mensagemPergunta = "Imprimir Peças e Serviços Autorizados";

                    var dialogConfirmation = ConfiguracoesComunsDeDialogo.PerguntaSimNao(mensagemPergunta);

                    throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", dialogConfirmation);
                }
                else
                    dados.ImprimirPecasServicos = (bool)pParametros.ImprimirPecasServicos;
            }

            // The same codes except 8 must also say whether returns are listed. Here a missing
            // answer is a plain 412, not a dialog.
            if (dadosOfiParametro.CodOSEspecial == 3 || dadosOfiParametro.CodOSEspecial == 10 || dadosOfiParametro.CodOSEspecial == 12 || dadosOfiParametro.CodOSEspecial == 20 || dadosOfiParametro.CodOSEspecial == 21)
            {
                if (pParametros.ListarDevolucoes == null)
                {
                    throw new BeltaroException("Necessário especificar se deseja imprimir as devoluções.", statusCode: 412);
                }
                else
                    dados.ListarDevolucoes = (bool)pParametros.ListarDevolucoes;
            }

            // Only code 3 also needs to know whether extra service categories print as 'Outros'.
            if (dadosOfiParametro.CodOSEspecial == 3)
            {
                if (pParametros.ListarTodosTipos == null)
                {
                    throw new BeltaroException("Necessário especificar se deseja imprimir as categorias de serviços adicionais como 'Outros'.", statusCode: 412);
                }
                else
                    dados.ListarTodosTipos = (bool)pParametros.ListarTodosTipos;
            }

            // For codes 16 and 19, a dealer that does not sell another brand and whose brand
            // checks as "PEUG" gets MarcaSelecionada 3 without asking. Every other dealer must
            // send MarcaSelecionada or the print stops with 412.
            if (dadosOfiParametro.CodOSEspecial == 16 || dadosOfiParametro.CodOSEspecial == 19)
            {
                if (gerRevendaModulo.RevendaVendeOutraMarca(pParametros.Empresa, pParametros.Revenda) != 'S' && MelveLin.Utils.FENLEMEXComponentes.FENLEMEXMarcas.VerificaMarca(dados.Marca, "PEUG"))
                {
                    dados.MarcaSelecionada = 3;
                }
                else
                {
                    if (pParametros.MarcaSelecionada == null)
                    {
                        throw new BeltaroException("Necessário especificar a marca para continuar com a impressão.", statusCode: 412);
                    }
                    else
                        dados.MarcaSelecionada = (int)pParametros.MarcaSelecionada;
                }
            }

            // The signature-cover answer is required only when item types were sent. Without item
            // types a null answer passes, and the loop below treats null as false, so no cover
            // prints.
            if (dadosOfiParametro.CodOSEspecial == 13)
            {
                if (dados.TipoItens?.Count > 0 && pParametros.ImprimirCapaAssinatura == null)
                {
                    throw new BeltaroException("Necessário especificar se a capa de assinaturas deve ser impressa.", statusCode: 412);
                }

                if (pSomenteOS)
                {
                    // Only-OS mode sets type 2 and falls through to the single report at the end
                    // of the method.
                    dados.TipoImpressao = 2; // Somente OS
                }
                else
                {
                    var listaRelatorios = new List<RelatorioBeltaroAutoIntegradorResponseModel>();

                    pParametros.AguardaImpressao = true;

                    // Print types 1 and 2 are always generated; type 3 is generated only when the
                    // cover was requested. For example, ImprimirCapaAssinatura null or false gives
                    // two reports, and true gives three. The same dados instance is passed on
                    // every pass with only TipoImpressao changed.
                    for (int indImprimirOs = 1; indImprimirOs <= 3; indImprimirOs++)
                    {
                        if (
                            indImprimirOs < 3 ||
                            (indImprimirOs == 3 && (pParametros.ImprimirCapaAssinatura ?? false))
                        )
                        {
                            dados.TipoImpressao = indImprimirOs;

                            var relatorioBeltaroAutoIntegradorParametrosModel
                                = new RelatorioBeltaroAutoIntegradorParametrosModel(pParametros)
                                {
                                    Relatorio = @"ImprimirOrdemServico",
                                    Parametros = dados
                                };

                            listaRelatorios.Add(BeltaroAutoIntegradorRequestModulo.GerarRelatorio(relatorioBeltaroAutoIntegradorParametrosModel, false));
                        }
                    }

                    // leaveOpen true on the archive keeps this stream usable after the archive is
                    // disposed. Disposing the archive first finishes the zip, so ToArray below
                    // returns a complete file.
                    using var ms = new MemoryStream();

                    using (var archive = new ZipArchive(ms, ZipArchiveMode.Create, true))
                    {
                        for (var i = 0; i < listaRelatorios.Count; i++)
                        {
                            // Each report becomes one entry named after its own file name, stored
                            // with the fastest compression.
                            var entry = archive.CreateEntry(listaRelatorios[i].NomeArquivo, CompressionLevel.Fastest);

                            using var fileToCompressStream = entry.Open();

                            fileToCompressStream.Write(listaRelatorios[i].Arquivo, 0, listaRelatorios[i].Arquivo.Length);
                        }
                    }

                    RelatorioBeltaroAutoIntegradorResponseModel viewModel = new()
                    {
                        Arquivo = ms.ToArray(),
                        NomeArquivo = "relatorios.zip",
                        Zip = true
                    };

                    return viewModel;
                }
            }

            // Every path except the form 13 zip ends here with a single report built from dados.
            var parametroModuloTransf = new RelatorioBeltaroAutoIntegradorParametrosModel(pParametros)
            {
                Relatorio = @"ImprimirOrdemServico",
                Parametros = dados
            };

            return BeltaroAutoIntegradorRequestModulo.GerarRelatorio(parametroModuloTransf, false);
        }

        /// <summary>
        /// Returns pairs of base64 file content and file name. The Lorneren motorcycle printout
        /// comes first when it has a file, and the regular OS printout follows.
        /// </summary>
        public List<object> GeraImpressaoOSLornerenMotos(ImprimirOrdemServicoParametrosModel pParametros, IMobileCheckinOficinaModulo _mobileCheckinOficinaModulo)
        {
            List<object> dadosImpressao = new List<object>();

            ImpressaoOSLornerenMotosModel relatorioOsLornerenMotos = ImpressaoOSLornerenMotos(pParametros.Empresa, pParametros.Revenda, pParametros.NroOS, _mobileCheckinOficinaModulo);

            // The Lorneren motorcycle printout is included only when it produced a file. It is stored
            // as a base64 string paired with its fixed file name.
            if (relatorioOsLornerenMotos.Arquivo != null)
            {
                dadosImpressao.Add(new KeyValuePair<string, string>(Convert.ToBase64String(relatorioOsLornerenMotos.Arquivo), $"Lorneren - Motos 1.pdf"));
            }

            // For express service, only the Lorneren printout is returned and the regular OS printout
            // is skipped. GeraImpressaoOS is called with pSomenteOS false, so a form 13 dealer
            // gets a zip as the second item.
            if (relatorioOsLornerenMotos.IsServicoExpresso == false)
            {
                RelatorioBeltaroAutoIntegradorResponseModel relatorioOs = this.GeraImpressaoOS(pParametros);
                dadosImpressao.Add(new KeyValuePair<string, string>(Convert.ToBase64String(relatorioOs.Arquivo), relatorioOs.NomeArquivo));
            }

            return dadosImpressao;
        }

        #region DataSetRelatorio

        /// <summary>
        /// PopulaDataSet must run first: it inserts the header, item and totals rows that
        /// RelatoriosModulo renders under NOME_RELATORIO.
        /// </summary>
        public byte[] GeraRelatorio(OfiOrdemServicoRequest parametros)
        {
            this.PopulaDataSet(parametros);
            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, DataSet, false);
        }

        private void PopulaDataSet(OfiOrdemServicoRequest parametros)
        {
            OfiRelatorioOrdemServicoModel dadosRelatorioOrdemServico = new OfiRelatorioOrdemServicoModel();

            // Items and totals come from a new module instance using the same request.
            OfiOrdemServicoResponse ordemServico = new OfiOrdemServicoModulo().ObterTotalizadorOrdemServico(parametros);

            foreach (var item in ordemServico.ListaItems)
            {
                // Each date text is cut at its first space, so a value like "d t" keeps only "d".
                // Null or empty values become "".
                item.DataEmissao = !string.IsNullOrEmpty(item.DataEmissao) ? item.DataEmissao.Split(" ")[0] : "";
                item.DataEncerramento = !string.IsNullOrEmpty(item.DataEncerramento) ? item.DataEncerramento.Split(" ")[0] : "";
                item.DatafinalServicoExterno = !string.IsNullOrEmpty(item.DatafinalServicoExterno) ? item.DatafinalServicoExterno.Split(" ")[0] : "";
                item.DatafinalServicoGarantia = !string.IsNullOrEmpty(item.DatafinalServicoGarantia) ? item.DatafinalServicoGarantia.Split(" ")[0] : "";
                item.DatafinalServicoInterno = !string.IsNullOrEmpty(item.DatafinalServicoInterno) ? item.DatafinalServicoInterno.Split(" ")[0] : "";
                item.DataFinalServicoRevisao = !string.IsNullOrEmpty(item.DataFinalServicoRevisao) ? item.DataFinalServicoRevisao.Split(" ")[0] : "";
            }


            // Names are read through a module built for the requested company and dealer.
            GerRevendaModulo _revendaModulo = new GerRevendaModulo(parametros.CodigoEmpresa, parametros.CodigoRevenda);

            dadosRelatorioOrdemServico.NomeEmpresa = _revendaModulo.RetornaNomeFantasia(parametros.CodigoEmpresa, parametros.CodigoRevenda);
            dadosRelatorioOrdemServico.RazaoSocial = _revendaModulo.RetornaRazaoSocial(parametros.CodigoEmpresa, parametros.CodigoRevenda);
            dadosRelatorioOrdemServico.Titulo = "RELAÇÃO DE ORDENS DE SERVIÇO";
            dadosRelatorioOrdemServico.NomeUsuario = UsuariosModulo.BuscaNomeDoUsuario(parametros.CodigoUsuario);

            // Inserts one header row with names, title and user, one row per order item, and the
            // totals row, each into its own DataSet table.
            GerenciadorDataSet.Insere(DataSet.DadosGeral, dadosRelatorioOrdemServico);
            GerenciadorDataSet.Insere(DataSet.DadosOrdemServico, ordemServico.ListaItems.ToArray());
            GerenciadorDataSet.Insere(DataSet.DadosTotalizadores, ordemServico.Totalizador);
        }

        #endregion DataSetRelatorio
    }
}
