/*
 * Imports ENVMOD files from SFTP, turning each EBA segment into a model record through
 * VeiModeloModulo. Before a model is written, its service model, brand and family are looked up in
 * lists loaded once per call by PreparaListas. Any that are missing are inserted, and every insert
 * is also appended to its list so later segments in the same run find it. ProcessaArquivoEnvmod
 * drives the flow: parameters, then lists, then for each file ProcessaArquivo, the copy and the
 * Cores log. Errors inside the file loop are logged and returned as a message, not thrown.
 */
using MelveLin.DTO.Generics;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.Enums;
using MelveLin.Veiculo.Modulo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using MelveLin.DTO.Enums;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaArquivoEnvmodService : BaseModulo
    {
        private readonly VeiModeloModulo veiModeloModulo;
        private readonly ScaArquivoCoresDadosService scaArquivoCoresDadosModulo;
        private readonly ScaSislogService scaSislogService;
        private readonly ScaParametroService scaParametroService;
        private readonly OfiModeloServicoModulo modeloServicoModulo;
        private readonly VeiFamiliaModulo veiFamiliaModulo;
        private readonly FuncoesGerais funcoesGerais;
        private readonly GerMarcaModulo gerMarcaModulo;
        /// <summary>
        /// Set at the start of each ProcessaArquivoEnvmod call. It is read again in the catch block
        /// to log the failing file's data.
        /// </summary>
        private ScaArquivoCoresSftpService<ScaArquivoEnvmodRequest> scaArquivoCoresSftp;

        /// <summary>
        /// Lookup caches filled by PreparaListas and extended on each insert, so during a run they
        /// stand for what already exists in the database.
        /// </summary>
        private List<VeiModeloScaniaModel> listaVeiModelo;
        private List<OfiModeloServicoModel> listaModeloServico;
        private List<VeiFamiliaModel> listaVeiFamilia;
        private List<GerMarcaSimplesModel> listaGerMarca;

        /// <summary>
        /// Chains to the context constructor with a null context.
        /// </summary>
        public ScaArquivoEnvmodService() : this(null)
        {
        }

        public ScaArquivoEnvmodService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            veiModeloModulo = new VeiModeloModulo();
            scaArquivoCoresDadosModulo = new ScaArquivoCoresDadosService();
            scaSislogService = new ScaSislogService();
            scaParametroService = new ScaParametroService();
            modeloServicoModulo = new OfiModeloServicoModulo();
            veiFamiliaModulo = new VeiFamiliaModulo();
            funcoesGerais = new FuncoesGerais();
            gerMarcaModulo = new GerMarcaModulo();
        }

        public void ProcessaArquivoEnvmod(ScaArquivoEnvmodRequest filtro, out string messageRetorno)
        {
            scaArquivoCoresSftp = new ScaArquivoCoresSftpService<ScaArquivoEnvmodRequest>(filtro, "ENVMOD", "CADASTRO MODELOS", 'E');
            // Parameters and lists are loaded before the try block, so failures there reach the
            // caller without a Cores error log.
            ScaParametroModel parametro = PreparaParametros(filtro);
            PreparaListas(filtro.Empresa);

            try
            {
                var ListaArquivos = scaArquivoCoresSftp.RetornaListaArquivos(parametro);
                if (ListaArquivos != null && ListaArquivos.Count > 0)
                {
                    // Each file is copied and logged right after its own processing. An exception
                    // in one file skips its copy and log and all remaining files, while earlier
                    // files stay done.
                    ListaArquivos.ForEach(arquivo =>
                    {
                        ProcessaArquivo(parametro, arquivo);
                        scaArquivoCoresDadosModulo.CopiaArquivoLidos(arquivo, parametro);
                        //Grava log de Cores
                        scaSislogService.GravaLogCores(scaArquivoCoresSftp.scaDadosArquivoCores, parametro, 5);
                    });

                    messageRetorno = "Arquivo(s) (ENVMOD) processado(s) com sucesso!"; 
                }
                else
                {
                    messageRetorno = "Nenhum Arquivo (ENVMOD) foi encontrado!";
                }
            }
            catch (Exception e)
            {
                //Grava log de Cores
                scaSislogService.GravaLogCoresErro(scaArquivoCoresSftp.scaDadosArquivoCores, parametro, new Exception("Erro processamento: " + e.Message), 5);
                // The exception is not rethrown; the caller learns of the failure only from the
                // prefixed message.
                messageRetorno = "Erro processamento: " + e.Message;
            }
        }

        private ScaParametroModel PreparaParametros(ScaArquivoEnvmodRequest filtro)
        {
            ScaParametroModel result = new ScaParametroService().ObterRegistroScaParametro(new ScaParametroBaseModel() { Empresa = filtro.Empresa, Revenda = filtro.Revenda }, null);
            // The SFTP password is fetched separately and set on the loaded parameters.
            // VerificaParametrosCores then checks them together with the Ftp flag.
            result.SenhaSftp = new ScaParametroService().ObterSenhaSftp(new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda }, null);
            scaParametroService.VerificaParametrosCores(result, filtro.Ftp);
            return result;
        }

        private void PreparaListas(int empresa)
        {
            listaVeiModelo = veiModeloModulo.ObterListaVeiModeloScania(empresa);
            listaModeloServico = modeloServicoModulo.GetOfiMntModelosVeiculoServico(empresa);
            listaVeiFamilia = veiFamiliaModulo.ObterListaVeiFamilia(empresa);
            // Brands are loaded without the company filter, unlike the other three lists.
            listaGerMarca = gerMarcaModulo.ObterLista();
        }

        private void ProcessaArquivo(ScaParametroModel parametro, ScaArquivoModel arquivo)
        {
            // Declared outside the loop and passed by ref. GravaFamilia overwrites it for every
            // segment, so each model gets the family found or created for its own brand code.
            int codFamilia = 0;
            var listaSegmentos = ScaArquivoService.ProcessaLinhasArquivo<ScaSegmentoEbaModel>(arquivo, "EBA");
            foreach (var segEba in listaSegmentos)
            {
                segEba.Empresa = parametro.Empresa;
                string modeloServico = this.TrataModeloServico(segEba);
                // Code and name fall back to "SCA" and "SCANIA" when the segment has an empty
                // brand. Otherwise the code is the brand text passed through Truncate with length
                // 3.
                string codMarca = string.IsNullOrEmpty(segEba.DesMarcaScania) ? "SCA" : StringExtensionMethods.Truncate(segEba.DesMarcaScania, 3);
                string nomeMarca = string.IsNullOrEmpty(segEba.DesMarcaScania) ? "SCANIA" : segEba.DesMarcaScania;

                // Service model, brand and family are ensured in this order before the model row
                // is written, because the row carries the service model and family code.
                GravaModeloServico(parametro.Empresa, modeloServico);
                GravaMarca(codMarca, nomeMarca);
                GravaFamilia(parametro.Empresa, codMarca, ref codFamilia);

                segEba.ModeloServico = modeloServico;
                segEba.Familia = codFamilia;

                // A model counts as existing when company and Modelo match an entry in the cache.
                // Only then is it updated.
                if (listaVeiModelo.Find(x => x.Empresa == segEba.Empresa && x.Modelo == segEba.Modelo) != null)
                {
                    veiModeloModulo.AlteraRegistroVeiModeloScania(segEba);
                }
                else
                {
                    // New models start with Formula 1 and zero CotaAtribuicao and PercentualLucro.
                    segEba.Formula = 1;
                    segEba.CotaAtribuicao = 0;
                    segEba.PercentualLucro = 0;
                    veiModeloModulo.CriaRegistroVeiModeloScania(segEba);
                    // The cache entry makes a repeated Modelo later in the run take the update
                    // path.
                    listaVeiModelo.Add(new VeiModeloScaniaModel()
                    {
                        Empresa = parametro.Empresa,
                        Modelo = segEba.Modelo,
                        DesMarcaScania = segEba.DesMarcaScania,
                        ModResumidoScania = segEba.ModResumidoScania,
                        PotScania = segEba.PotScania,
                        TracaoScania = segEba.TracaoScania,
                        Cmkg = segEba.Cmkg,
                        PesoBruto = segEba.PesoBruto,
                        DesChassiScania = segEba.DesMarcaScania,
                        ClasModeloScania = segEba.ClasModeloScania
                    });
                }
            }
        }

        /// <summary>
        /// Only Scania brands get a specific service model: a class matching ONIBUS or BUS maps to
        /// CAMINHAO_OU_ONIBUS, any other class to TRUCK, and everything else to GERAL.
        /// </summary>
        private string TrataModeloServico(ScaSegmentoEbaModel segEba)
        {
            string result = "GERAL";
            // The \b before the group, with no boundary after it, means the brand must contain a
            // word starting with SCA. "SCANIA LATINO" and "SCA" both qualify; an empty class or
            // brand falls straight to GERAL. Each match has a 100 ms timeout, and a
            // RegexMatchTimeoutException reaches the catch in ProcessaArquivoEnvmod.
            if (!string.IsNullOrEmpty(segEba.ClasModeloScania) && !string.IsNullOrEmpty(segEba.DesMarcaScania) && Regex.IsMatch(segEba.DesMarcaScania.ToUpper(), @"\b(SCANIA|SCA)", RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(100)))
            {
                // The same word-start rule applies here. "ONIBUS URBANO" or "BUS" gives
                // CAMINHAO_OU_ONIBUS, while "MICROBUS" has no boundary before BUS and gives TRUCK.
                if (Regex.IsMatch(segEba.ClasModeloScania.ToUpper(), @"\b(ONIBUS|BUS)", RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(100)))
                {
                    result = ModeloServicoScania.CAMINHAO_OU_ONIBUS.ToString();
                }
                else
                {
                    result = ModeloServicoScania.TRUCK.ToString();
                }
            }

            return result;
        }

        private string RetornaDescricaoModeloServico(string modeloServico)
        {
            // Any string that isn't a ModeloServicoScania name gets an empty description.
            // Otherwise ObterDescricao supplies the text.
            if (Enum.TryParse<ModeloServicoScania>(modeloServico, out ModeloServicoScania modeloServicoScania))
            {
                return modeloServicoScania.ObterDescricao();
            }

            return "";
        }

        private void GravaModeloServico(int empresa, string modeloServico)
        {
            // Lookup is by ModeloServico alone against a list loaded for one company. Because
            // inserts are added to the list, each service model is inserted at most once per run.
            if (listaModeloServico.Find(x => x.ModeloServico == modeloServico) == null)
            {
                var modService = new OfiModeloServicoModel
                {
                    Empresa = empresa,
                    ModeloServico = modeloServico,
                    DesModeloServico = RetornaDescricaoModeloServico(modeloServico)
                };
                modeloServicoModulo.PostOfiMntModelosVeiculoServico(modService);
                listaModeloServico.Add(modService);
            }
        }

        private void GravaMarca(string marca, string nomeMarca)
        {
            // Matched by brand code only, so the first name seen for a code is the one stored.
            // Later segments with the same code but another name add nothing.
            if (listaGerMarca.Find(x => x.Marca == marca) == null)
            {
                var gerMarca = new GerMarcaModel
                {
                    marca = marca,
                    nomeMarca = nomeMarca
                };
                gerMarcaModulo.InsertMarca(gerMarca);
                listaGerMarca.Add(new GerMarcaSimplesModel() { Marca = marca, Nome = nomeMarca });
            }
        }

        private void GravaFamilia(int empresa, string marca, ref int codFamilia)
        {
            // Only families of type "C" for the brand count; if several exist, the first entry
            // wins.
            var vf = listaVeiFamilia.Where(x => x.marca == marca && x.tipoFamilia == "C");
            if (vf.Any())
            {
                codFamilia = vf.First().familia;
            }
            else
            {
                // When none exists, a new number comes from ProximoNumeroVeiFamilia, and a GERAL
                // family of type C is inserted and cached. Later segments of the same brand reuse
                // it without another insert.
                codFamilia = veiFamiliaModulo.ProximoNumeroVeiFamilia(empresa);
                var veiFamilia = new VeiFamiliaModel
                {
                    empresa = empresa,
                    familia = codFamilia,
                    marca = marca,
                    desFamilia = "GERAL",
                    novoUsado = "N",
                    tipoFamilia = "C"
                };
                veiFamiliaModulo.InsereNovaFamiliaBase(veiFamilia);
                listaVeiFamilia.Add(veiFamilia);
            }
        }

    }
}
