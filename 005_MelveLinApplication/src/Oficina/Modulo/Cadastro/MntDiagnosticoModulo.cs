/*
 * Acts as a facade for diagnostic and problem-record maintenance, forwarding each public method to
 * one of six module instances (problem locations, vehicle service models, problem records, kit
 * services, kit parts and kits). These instances are built with their own parameterless
 * constructors, so they do not receive the context passed to this class's base. Most methods pass
 * their arguments through unchanged. GravarKitDiagnostico builds a complete kit record from a
 * short request. IncluiPecasKit checks that the kit exists before adding parts, so a kit must be
 * saved before parts can be attached to it.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Infra.Interfaces;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Pecas.Modulos;
using System.Data;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Utils;
using MelveLin.DTO.Models.Oficina.Cadastro;

namespace MelveLin.Application.Oficina.Modulo.Cadastro
{
    public class MntDiagnosticoModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the context constructor with null, leaving the base to handle a missing
        /// context.
        /// </summary>
        public MntDiagnosticoModulo() : this(null)
        {
        }

        public MntDiagnosticoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        #region OfiRegistroProblema

        #region OfiLocalizacaoProblemaModulo

        /// <summary>
        /// Created when the field is initialised, independently of the dbContext given to the
        /// constructor.
        /// </summary>
        private readonly OfiLocalizacaoProblemaModulo ofiLocalizacaoProblemaModulo = new OfiLocalizacaoProblemaModulo();

        /// <summary>
        /// The caller decides multiplaEscolha, which defaults to false.
        /// </summary>
        public SelRegistro SelRegistroLocalizacaoProblema(SelRegistroLocalizacaoProblemaRequest pFiltro, bool multiplaEscolha = false)
        {
            return ofiLocalizacaoProblemaModulo.SelRegistroLocalizacaoProblema(pFiltro, multiplaEscolha);
        }

        #endregion OfiLocalizacaoProblemaModulo

        #region OfiModeloServicoModulo

        private readonly OfiModeloServicoModulo ofiModeloServicoModulo = new OfiModeloServicoModulo();

        public SelRegistro ObterSelRegistroModelosVeiculoServico(ObterSelRegistroModelosVeiculoServicoRequestModel pFiltro)
        {
            // The second argument is fixed to false here, whereas SelRegistroLocalizacaoProblema
            // lets the caller choose it.
            return ofiModeloServicoModulo.ObterSelRegistroModelosVeiculoServico(pFiltro, false);
        }

        #endregion OfiModeloServicoModulo

        #region OfiRegistroProblemaModulo

        private readonly OfiRegistroProblemaModulo ofiRegistroProblemaModulo = new OfiRegistroProblemaModulo();

        public List<OfiRegistroProblemaModel> ConsultaOfiRegistroProblema(ConsultaOfiRegistroProblema pFiltro)
        {
            return ofiRegistroProblemaModulo.GetOfiRegistroProblema(pFiltro);
        }

        public OfiRegistroProblemaModel ObterOfiRegistroProblema(ObterOfiRegistroProblemaRequestModel pFiltro)
        {
            // Passes a fixed false as the second argument, so callers cannot change that option.
            return ofiRegistroProblemaModulo.ObterOfiRegistroProblema(pFiltro, false);
        }

        #endregion OfiRegistroProblemaModulo

        #region PecKitServicoModulo

        private readonly PecKitServicoModulo pecKitServicoModulo = new PecKitServicoModulo();

        /// <summary>
        /// The transaction defaults to null and is forwarded as given, so callers can run this
        /// query inside an open transaction.
        /// </summary>
        public List<ObterListaKitServicoDiagnosticoResponseModel> ObterListaKitServicoDiagnostico(ObterListaKitServicoDiagnosticoRequestModel pFiltro, IDbTransaction transaction = null)
        {
            return pecKitServicoModulo.ObterListaKitServicoDiagnostico(pFiltro, transaction);
        }

        #endregion

        #region PecPecasKitModulo

        private readonly PecPecasKitModulo pecPecasKitModulo = new PecPecasKitModulo();

        public List<ObterListaKitPecasDiagnosticoResponseModel> ObterListaKitPecasDiagnostico(ObterListaKitPecasDiagnosticoRequestModel pFiltro, IDbTransaction transaction = null)
        {
            return pecPecasKitModulo.ObterListaKitPecasDiagnostico(pFiltro, transaction);
        }

        #endregion

        #region PecKitModulo

        private readonly PecKitModulo pecKitModulo = new PecKitModulo();

        /// <summary>
        /// Only Empresa and DesKit come from the request; every other field is fixed, so the result
        /// is an active type 'O' kit with zero part and service prices and CalculaPreco 'N'.
        /// </summary>
        public int GravarKitDiagnostico(GravarKitDiagnosticoRequestModel pFiltro)
        {
            var filtro = new GravarKitModel
            {
                Empresa = pFiltro.Empresa,
                DesKit = pFiltro.DesKit,
                Tipo = 'O',
                DesNfMo = pFiltro.DesKit,
                PrecoPecas = 0,
                PrecoServicos = 0,
                CalculaPreco = 'N',
                AcrescimoDesconto = "S",
                KitAtivo = 'S'
            };

            // Returns whatever int GravarKit produces for the new kit.
            return pecKitModulo.GravarKit(filtro);
        }

        public PecKitModel BuscaDadosKit(BuscaDadosKitRequestModel pFiltro)
        {
            // Passes null as the third argument, the same value IncluiPecasKit passes to
            // ExisteKit.
            return pecKitModulo.GetPecKit(pFiltro.Empresa, pFiltro.Kit, null);
        }

        #endregion 

        public string SalvarDiagnosticoRegistroProblema(SalvarDiagnosticoRegistroProblemaRequestModel pFiltro)
        {
            return ofiRegistroProblemaModulo.SalvarDiagnosticoRegistroProblema(pFiltro);
        }

        public string DeleteOfiRegistroProblema(int empresa, int problema)
        {
            return ofiRegistroProblemaModulo.DeleteOfiRegistroProblema(empresa, problema);
        }

        public bool DeletePecasKit(DeletePecasKitModel pFiltro)
        {
            return pecPecasKitModulo.DeletePecasKit(pFiltro);
        }

        public bool DeleteDiagnosticoPecasKit(PecPecasKitBaseModel pFiltro)
        {
            return pecPecasKitModulo.DeleteDiagnosticoPecasKit(pFiltro);
        }

        public bool DeletePecKitServico(int empresa, int kit, int servico)
        {
            return pecKitServicoModulo.DeletePecKitServico(empresa, kit, servico);
        }

        /// <summary>
        /// Forwards the whole list in one call; the list is not checked or split here.
        /// </summary>
        public void IncluiListaKitServico(List<PecKitServicoModel> pFiltro)
        {
            pecKitServicoModulo.IncluiListaKitServico(pFiltro);
        }

        public void IncluiPecasKit(PecPecasKitModel pFiltro)
        {
            // Checks the kit's existence first, so parts are never inserted for an Empresa/Kit
            // pair that ExisteKit rejects.
            if (!pecKitModulo.ExisteKit(pFiltro.Empresa, pFiltro.Kit, null))
            {
                // Signals a missing kit with status 412 instead of inserting, which lets callers
                // report a failed precondition.
                throw new ExceptionManager.BeltaroException("Kit não cadastrado.", null, 412, "", null);
            }
            else
            {
                pecPecasKitModulo.IncluiPecasKit(pFiltro);
            }
        }

        public void AtualizaServicoKit(AtualizaServicoKitRequest pFiltro)
        {
            pecKitServicoModulo.AtualizaServicoKit(pFiltro);
        }

        public void AtualizaPecaKit(AtualizaPecaKitRequest pFiltro)
        {
            pecPecasKitModulo.AtualizaPecaKit(pFiltro);
        }
        #endregion

    }
}
