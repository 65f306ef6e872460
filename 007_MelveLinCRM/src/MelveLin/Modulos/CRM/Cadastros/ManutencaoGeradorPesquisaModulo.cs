/*
 * Backs the maintenance screen for CacAgendaPesquisa records: initial labels and flags, creating
 * and updating records, field validation, and which fields the screen enables for each survey
 * type. Creating and updating both validate first, then check the key (Empresa, Revenda,
 * AgendaPesquisa) through CacAgendaPesquisaModulo before writing. The optional transaction is
 * passed to every lookup and write, so they can share one transaction. BloqueiaCampos reads no
 * data: it only maps a survey type code and a result code to flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Ralretor.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.CRM.Cadastros;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.CRM.Modulos;
using MelveLin.Infra.Enum;
using Microsoft.IdentityModel.Tokens;

namespace MelveLin.Modulos.CRM.Cadastros
{
    public class ManutencaoGeradorPesquisaModulo : BaseModulo
    {
        public ManutencaoGeradorPesquisaModulo() : this(null)
        {
        }

        public ManutencaoGeradorPesquisaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }


        /// <summary>
        /// The resgate checkbox label depends on whether WCD is used for the company and branch.
        /// FontePagadora is whatever CNPMarcas.VerificaMarca returns for the branch's brand checked
        /// against "VW".
        /// </summary>
        public InicializaManutencaoGeradorPesquisaModel InicializaTela(int empresa, int revenda)
        {
            var retorno = new InicializaManutencaoGeradorPesquisaModel();

            var mdlLanreriaParametro = new LanreriaParametroModulo();
            bool possuiWCD = mdlLanreriaParametro.UtilizaWCD(empresa, revenda);
            retorno.CheckResgate = possuiWCD ? "Gravar contato como Perseguição" : "Gravar contato como Resgate";

            var mdlGerRevenda = new GerRevendaModulo();
            string marca = mdlGerRevenda.ObterMarca(empresa, revenda);
            retorno.FontePagadora = CNPMarcas.VerificaMarca(marca, "VW");

            return retorno;
        }

        /// <summary>
        /// Validation runs before any query, so an incomplete record fails without touching the
        /// database.
        /// </summary>
        public string CadastraGeradorPesquisa(CacAgendaPesquisaModel registro, IDbTransaction transaction = null)
        {
            ValidaCampos(registro);

            var mdlCacAgendaPesquisa = new CacAgendaPesquisaModulo();
            var identificadorRegistro = new CacAgendaPesquisaBaseModel()
            {
                Empresa = registro.Empresa,
                Revenda = registro.Revenda,
                AgendaPesquisa = registro.AgendaPesquisa
            };

            // A non-null result means the key is already in use, and the insert is refused.
            var possuiRegistro = mdlCacAgendaPesquisa.ObterRegistroCacAgendaPesquisa(identificadorRegistro, transaction);
            if (possuiRegistro != null)
                throw new BeltaroException("Já existe um registro com as informações cadastradas!");

            return mdlCacAgendaPesquisa.CriaRegistroCacAgendaPesquisa(registro, transaction);
        }

        /// <summary>
        /// IdentificadorRegistro holds the current key, and NovosDadosRegistro holds the values to
        /// write.
        /// </summary>
        public string AlteraGeradorPesquisa(CacAgendaPesquisaEstruturaUpdateModel registro, IDbTransaction transaction = null)
        {
            ValidaCampos(registro.NovosDadosRegistro);

            var mdlCacAgendaPesquisa = new CacAgendaPesquisaModulo();
            var possuiRegistro = mdlCacAgendaPesquisa.ObterRegistroCacAgendaPesquisa(registro.IdentificadorRegistro, transaction);
            if (possuiRegistro == null)
                throw new BeltaroException("Nenhum registro encontrado!");

            // Only a change in AgendaPesquisa triggers the check for a clash with the new key. The
            // comparison does not look at Empresa or Revenda.
            if (registro.IdentificadorRegistro.AgendaPesquisa != registro.NovosDadosRegistro.AgendaPesquisa)
            {
                var novoIdentificador = new CacAgendaPesquisaBaseModel()
                {
                    Empresa = registro.NovosDadosRegistro.Empresa,
                    Revenda = registro.NovosDadosRegistro.Revenda,
                    AgendaPesquisa = registro.NovosDadosRegistro.AgendaPesquisa
                };
                var possuiNovoIdentificador = mdlCacAgendaPesquisa.ObterRegistroCacAgendaPesquisa(novoIdentificador, transaction);
                if(possuiNovoIdentificador != null)
                    throw new BeltaroException("Já existe um registro com as informações cadastradas!");
            }

            // The new data and the old key are passed separately, so the stored row is found by
            // its old key even when the key changes.
            var retorno = mdlCacAgendaPesquisa.AlteraRegistroCacAgendaPesquisa(registro.NovosDadosRegistro, registro.IdentificadorRegistro, transaction);
            return retorno;
        }

        /// <summary>
        /// The first missing field throws, so the user sees one missing field at a time, in the
        /// order contact, message, then survey type.
        /// </summary>
        public void ValidaCampos(CacAgendaPesquisaModel registro)
        {
            ValidaCamposContato(registro);
            ValidaCamposMensagem(registro);
            ValidaCamposTipoPesquisa(registro);
        }

        public void ValidaCamposContato(CacAgendaPesquisaModel registro)
        {

            // Result code 67 requires the contact fields. For the nullable numbers, null and 0
            // both count as missing through GetValueOrDefault(0).
            if (registro.TipoResultado != null && (int?)registro.TipoResultado == 67)
            {
                if (registro.FormaContato.GetValueOrDefault(0) == 0)
                    throw new BeltaroException(string.Format("Campo requerido não informado. {0}", "Forma de Contato"));
                if (registro.TipoContato.GetValueOrDefault(0) == 0)
                    throw new BeltaroException(string.Format("Campo requerido não informado. {0}", "Tipo do Contato"));
                if (registro.SubTipoContato.GetValueOrDefault(0) == 0)
                    throw new BeltaroException(string.Format("Campo requerido não informado. {0}", "Sub-Tipo do Contato"));
                if (registro.OrigemTrafego.GetValueOrDefault(0) == 0)
                    throw new BeltaroException(string.Format("Campo requerido não informado. {0}", "Origem de Tráfego"));
                if (registro.UsuarioEnvio.IsNullOrEmpty())
                    throw new BeltaroException(string.Format("Campo requerido não informado. {0}", "Usuário"));
            }
        }

        public void ValidaCamposMensagem(CacAgendaPesquisaModel registro)
        {
            // Result code 77 requires the message subject, text and user.
            if (registro.TipoResultado != null && (int?)registro.TipoResultado == 77)
            {
                if (registro.TituloMensagem.IsNullOrEmpty())
                    throw new BeltaroException(string.Format("Campo requerido não informado. {0}", "Assunto da Mensagem"));
                if (registro.TextoMensagem.IsNullOrEmpty())
                    throw new BeltaroException(string.Format("Campo requerido não informado. {0}", "Texto da Mensagem"));
                if (registro.UsuarioEnvio.IsNullOrEmpty())
                    throw new BeltaroException(string.Format("Campo requerido não informado. {0}", "Usuário"));
            }

            // Survey types 0 and 1 need at least one of the PF, PJ or O person options. Only null
            // counts as unset, so any non-null value passes.
            if (registro.TipoPesquisa == 0 || registro.TipoPesquisa == 1)
            {
                if (registro.GerarContatoPF == null
                    && registro.GerarContatoPJ == null
                    && registro.GerarContatoO == null)
                    throw new BeltaroException(string.Format("Campo requerido não informado. {0}", "Tipo de Pessoa"));
            }

            // Type 0 also needs at least one O.S. kind among EXT, REV, GAR and Int.
            if (registro.TipoPesquisa == 0)
            {
                if (registro.GerarContatoEXT == null
                    && registro.GerarContatoREV == null
                    && registro.GerarContatoGAR == null
                    && registro.GerarContatoInt == null)
                    throw new BeltaroException(string.Format("Campo requerido não informado. {0}", "Tipo de O.S."));
            }
        }

        /// <summary>
        /// Repeats the person-type and O.S.-type rules from ValidaCamposMensagem. Inside
        /// ValidaCampos the earlier copy throws first, so these checks only decide anything when
        /// this method is called on its own.
        /// </summary>
        public void ValidaCamposTipoPesquisa(CacAgendaPesquisaModel registro)
        {
            if (registro.TipoPesquisa == 0 || registro.TipoPesquisa == 1)
            {
                if (registro.GerarContatoPF == null
                    && registro.GerarContatoPJ == null
                    && registro.GerarContatoO == null)
                    throw new BeltaroException(string.Format("Campo requerido não informado. {0}", "Tipo de Pessoa"));
            }

            if (registro.TipoPesquisa == 0)
            {
                if (registro.GerarContatoEXT == null
                    && registro.GerarContatoREV == null
                    && registro.GerarContatoGAR == null
                    && registro.GerarContatoInt == null)
                    throw new BeltaroException(string.Format("Campo requerido não informado. {0}", "Tipo de O.S."));
            }
        }

        public BloqueiaCamposGeradorPesquisaModel BloqueiaCampos(int tipoPesquisa, string tipoResultado)
        {
            // Sets of survey type codes that drive the flags below. A code can belong to several
            // sets: 2, 12 and 13, for example, are in the revision, person and closed-O.S. sets.
            int[] tiposComVeiculo = { 1, 15 };
            int[] tiposControleRevisao = { 2, 6, 12, 13 };
            int[] tiposControleGrupoPessoa = { 3, 4, 5, 7, 11 };
            int[] tiposResultado = { 8, 9, 10 };
            int[] tiposPessoa = { 1, 2, 12, 13, 14 };
            int[] tiposGerarSomenteOsEncerrada = { 2, 12, 13 };

            // True only for types 1 and 15. It is then used as the value of many of the Liberado
            // flags.
            bool bloqueiaOpcoesInferiores = tiposComVeiculo.Contains(tipoPesquisa);

            // A non-empty result code decides alone: true only for "C". With no result code, the
            // flag is false for types 3, 4, 5, 7, 8, 9, 10 and 11 and true otherwise. For example,
            // type 4 gives false and type 2 gives true.
            bool bloqueaLocalCampanha =
                !tipoResultado.IsNullOrEmpty() ? tipoResultado == "C" :
                !(tiposControleGrupoPessoa.Contains(tipoPesquisa) || tiposResultado.Contains(tipoPesquisa));

            // Traced for type 1: the person group and all three person types are enabled, every
            // O.S. option is enabled and checked, the vehicle type is disabled and left null, and
            // the paying-source and closed-O.S.-only options are enabled. For type 12 the vehicle
            // type is enabled and preset to 'N'.
            var retorno = new BloqueiaCamposGeradorPesquisaModel()
            {
                GrupoTipoPessoaLiberado = !tiposControleGrupoPessoa.Contains(tipoPesquisa) && tipoPesquisa != 16,

                TipoPessoaFisica = tiposPessoa.Contains(tipoPesquisa),
                TipoPessoaJuridica = tiposPessoa.Contains(tipoPesquisa),
                TipoPessoaOutras = tiposPessoa.Contains(tipoPesquisa),

                TipoOsExternaLiberado = bloqueiaOpcoesInferiores || tipoPesquisa == 10,
                TipoOsRevisaoLiberado = bloqueiaOpcoesInferiores,
                TipoOsGarantiaLiberado = bloqueiaOpcoesInferiores,
                TipoOsInternaLiberado = bloqueiaOpcoesInferiores,
                TipoOsExterna = tipoPesquisa == 1,
                TipoOsGarantia = tipoPesquisa == 1 || tipoPesquisa == 9 || tipoPesquisa == 10,
                TipoOsInterna = tipoPesquisa == 1,
                TipoOsRevisao = tipoPesquisa == 1,

                TipoVeiculoLiberado = tiposControleRevisao.Contains(tipoPesquisa),
                TipoVeiculo = tiposGerarSomenteOsEncerrada.Contains(tipoPesquisa) ? 'N' : (char?)null,

                TipoServicoLiberado = bloqueiaOpcoesInferiores,
                GerarSomenteOsEncerradaLiberado = tipoPesquisa == 1,

                CategoriaOsLiberado = bloqueiaOpcoesInferiores || tipoPesquisa == 14,

                MarcaLiberado = bloqueiaOpcoesInferiores || tipoPesquisa == 6,
                FamiliaLiberado = bloqueiaOpcoesInferiores || tipoPesquisa == 6,
                AnoFabricacaoLiberado = bloqueiaOpcoesInferiores || tipoPesquisa == 6,
                ModeloLiberado = bloqueiaOpcoesInferiores || tipoPesquisa == 6,
                TipoTempoLiberado = tipoPesquisa != 14,
                NroHorasLiberado = tipoPesquisa != 14,

                ResgateLiberado = tiposControleGrupoPessoa.Contains(tipoPesquisa),

                GerarProspectLiberado = tipoPesquisa == 4,

                ArqLogDiarioLiberado = bloqueiaOpcoesInferiores,
                ArqLogMensalLiberado = bloqueiaOpcoesInferiores,

                EmpresaRevendaDestinoLiberado = bloqueaLocalCampanha,
                DepartamentoDestinoLiberado = bloqueaLocalCampanha,
                TipoEncaminhamentoLiberado = bloqueaLocalCampanha,

                ResultadoLiberado = tipoPesquisa != 16,

                FontePagadoraLiberado = tipoPesquisa == 1,

                DepartamentoOrigemLiberado = tipoPesquisa != 4
            };

            // Traced for type 14: the O.S. category is enabled, while time type and hour count are
            // disabled. For type 16, the person group and the result are both disabled.
            return retorno;
        }
    }
}
