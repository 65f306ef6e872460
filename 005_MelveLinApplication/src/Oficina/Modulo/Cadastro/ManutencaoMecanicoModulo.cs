/*
 * Coordinates the mechanic maintenance screen: it loads the initial screen data, reads one
 * mechanic with its specialties, objectives and Simova integration status, and inserts, updates or
 * deletes a mechanic together with those child rows. It also replicates specialties between
 * mechanics, migrates schedules and service entries from one mechanic to another, and stores a
 * resized photo. Every write path uses the shared DbContext. It validates first, opens a
 * transaction, writes the parent and child rows and an audit entry, commits, and only then
 * attempts the Simova employee sync. Any exception before the sync rolls the transaction back and
 * is rethrown with `throw;`. Simova failures are logged through FuncoesGerais and do not undo
 * committed data.
 */
#nullable disable
using MelveLin.DTO.Models.Oficina.Cadastro.ManutencaoMecanico;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using MelveLin.Utils.Extensions;
using Microsoft.AspNetCore.Http;
using MelveLin.Utils.Geral;
using MelveLin.Parcerias.Modulo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.EspecialidadeMecanico;
using MelveLin.Infra.Utils;
using CadastroModels = MelveLin.DTO.Models.Oficina.Cadastro.ManutencaoMecanico;
using DadosMecanicoModel = MelveLin.DTO.Models.Oficina.DadosMecanicoModel;
using EspecialidadeMecanicoModel = MelveLin.DTO.Models.Oficina.Cadastro.ManutencaoMecanico.EspecialidadeMecanicoModel;

namespace MelveLin.Application.Oficina.Modulo.Cadastro;

/// <summary>
/// Application-level module that composes the lower-level Ofi/Ger modules. Each helper module is
/// constructed per call with the same DbContext, so they all join whatever transaction that context
/// has open.
/// </summary>
public class ManutencaoMecanicoModulo : BaseModulo
{
    /// <summary>
    /// The context is optional and forwarded unchanged to BaseModulo. Every helper module below is
    /// built from the inherited DbContext.
    /// </summary>
    public ManutencaoMecanicoModulo(IMelveLinDbContext dbContext = null) : base(dbContext)
    {
    }

    /// <summary>
    /// Shared error text for the five entry points that require an existing mechanic: update,
    /// delete, Simova sync, specialty replication and schedule migration.
    /// </summary>
    private const string MecanicoInvalido = "Mecânico inválido ou não cadastrado!";

    /// <summary>
    /// Status codes compared against InputMecanicoModel.Status. They decide whether an absence
    /// period is validated and whether the future-schedule check runs on update.
    /// </summary>
    private const int StatusAtivo = 0;

    private const int StatusDesativado = 2;

    /// <summary>
    /// Obtém os dados para inicialização da tela de manutenção de mecânico.
    /// </summary>
    /// <param name="empresa">Empresa</param>
    /// <param name="revenda">Revenda</param>
    /// <param name="usuario">Usuário</param>
    /// <returns>Dados de inicialização</returns>
    public ResponseInicializacaoModel ObterParametrosInicializacao(int empresa, int revenda, int usuario)
    {
        // Each property of the response is filled independently from a different module. Nothing
        // is cached between calls.
        var retorno = new ResponseInicializacaoModel();
        var funcoesModulo = new FuncoesGerais(DbContext);
        var gerProjetosModulo = new GerProjetosModulo(DbContext);
        var ofiMecanicoModulo = new OfiMecanicoModulo(DbContext);
        var gerRevendaModulo = new GerRevendaModulo(DbContext);

        // Permission is checked for function code 843 for the given user. The result is passed to
        // the screen as a flag.
        retorno.PossuiPermissaoFuncao843 = funcoesModulo.PermissaoFuncao(usuario, 843);
        retorno.UsaIntegracaoSimova = new SimovaParametrosModulo().UsaIntegracaoSimova(empresa, revenda);
        
        // The dealership record supplies both Marca and TipoMarca, which are returned to the
        // screen and also fed into the ServiceBox PSA check below.
        var revenda_ = gerRevendaModulo.ObterGerRevenda(empresa, revenda);
        retorno.Marca = revenda_.Marca;
        retorno.UtilizaServiceBoxPsa = 
            gerProjetosModulo.UtilizaServiceBoxPsa(
                empresa, 
                revenda, 
                usuario, 
                revenda_.Marca, 
                revenda_.TipoMarca, 
                false);
        // The summarised list of the dealership's mechanics feeds the selection on the screen.
        retorno.Mecanicos = ofiMecanicoModulo.ListarMecanicosResumido(empresa, revenda);

        return retorno;
    }

    /// <summary>
    /// Obtém os dados do mecânico, para exibição na tela de manutenção de mecânico
    /// </summary>
    /// <param name="empresa">Empresa</param>
    /// <param name="revenda">Revenda</param>
    /// <param name="mecanico">Mecanico</param>
    /// <returns>Dados para exibição</returns>
    public ResponseDadosMecanicoModel ObterDadosMecanico(int empresa, int revenda, int mecanico, IDbTransaction transaction = null)
    {
        // Each section of the response is filled only when its source returns data. When the
        // mechanic is not found, or has no specialties or objectives, the corresponding property
        // keeps its default value instead of being set.
        var retorno = new ResponseDadosMecanicoModel();
        var ofiMecanicoModulo = new OfiMecanicoModulo(DbContext);
        var ofiEspecialidadeModulo = new OfiEspecialidadeMecanicoModulo(DbContext);
        var gerObjetivoModulo = new GerObjetivoMecanicoModulo(DbContext);

        // The optional transaction is passed to the three database reads, so a caller inside a
        // transaction can read its own uncommitted rows. The Simova query below does not receive
        // it.
        var mecanico_ = ofiMecanicoModulo.ObterMecanico(empresa, revenda, mecanico, transaction);
        if (mecanico_ != null)
        {
            // Copies the stored record field by field into the screen-facing model in the cadastro
            // namespace, which is a different type from the DadosMecanicoModel alias used for
            // writes.
            retorno.DadosMecanico = new CadastroModels.DadosMecanicoModel
            {
                CdtAberto = mecanico_.CdtAberto,
                CertificadoMasterDiagnosis = mecanico_.CertificadoMasterDiagnosis,
                Cpf = mecanico_.Cpf,
                CertificadoTeam21 = mecanico_.CertificadoTeam21,
                CodPreparador = mecanico_.CodPreparador,
                CodPulsarGmb = mecanico_.CodPulsarGmb,
                CodStarFord = mecanico_.CodStarFord,
                DtaFimAusencia = mecanico_.DtaFimAusencia,
                DtaInicioAusencia = mecanico_.DtaInicioAusencia,
                Empresa = mecanico_.Empresa,
                Equipe = mecanico_.Equipe,
                FormaComissao = mecanico_.FormaComissao,
                HorarioOficina = mecanico_.HorarioOficina,
                HorarioOficinaSab = mecanico_.HorarioOficinaSab,
                IdServiceBoxPsa = mecanico_.IdServiceBoxPsa,
                MacMecanicoApoauto = mecanico_.MacMecanicoApoauto,
                Mecanico = mecanico_.Mecanico,
                NivelHabilidadeSelrozo = mecanico_.NivelHabilidadeSelrozo,
                Nome = mecanico_.Nome,
                PerComissao = mecanico_.PerComissao,
                PermiteAgendamento = mecanico_.PermiteAgendamento,
                Produtivo = mecanico_.Produtivo,
                Revenda = mecanico_.Revenda,
                SecaoOficina = mecanico_.SecaoOficina,
                SiglaMec = mecanico_.SiglaMec,
                Status = mecanico_.Status,
                TipoServicoVw = mecanico_.TipoServicoVw,
                UltimoCdtFechado = mecanico_.UltimoCdtFechado,
                Usuario = mecanico_.Usuario,
                ValHora = mecanico_.ValHora,
            };
        }

        var especialidades = ofiEspecialidadeModulo.ListarEspecialidadesMecanico(empresa, revenda, mecanico, transaction);
        // IsAny guards the projection. An empty result leaves Especialidades unset rather than
        // assigning an empty array.
        if (especialidades.IsAny())
        {
            retorno.Especialidades = especialidades.Select(x => new EspecialidadeMecanicoModel
            {
                Empresa = x.Empresa,
                Revenda = x.Revenda,
                Mecanico = x.Mecanico,
                Especialidade = x.Especialidade,
                DesEspecialidade = x.DesEspecialidade,
                Nota = x.Nota
            }).ToArray();
        }

        var objetivos = gerObjetivoModulo.ListarObjetivosMecanico(empresa, revenda, mecanico, transaction);
        if (objetivos.IsAny())
        {
            // Objectives are projected one to one. Unlike the save paths, nulls in
            // ValObjetivoPecas and ValObjetivoMo are not replaced with 0 here.
            retorno.Objetivos = objetivos.Select(x => new ObjetivoMecanicoModel
            {
                Empresa = x.Empresa,
                Revenda = x.Revenda,
                Mecanico = x.Mecanico,
                AnoMes = x.AnoMes,
                ValObjetivoPecas = x.ValObjetivoPecas,
                ValObjetivoMo = x.ValObjetivoMo
            }).ToArray();
        }

        // The whole Simova lookup, including the parameter check, sits in its own try block. An
        // integration failure is logged and swallowed, so the mechanic data gathered above is
        // still returned.
        try
        {
            if (new SimovaParametrosModulo().UsaIntegracaoSimova(empresa, revenda))
            {
                var consultaSimovaModulo = new SimovaConsultaModulo(empresa, revenda);
                // Queries the Simova record for entity Funcionario keyed by the mechanic code.
                // DadosSimova is set only when a record comes back.
                var dadosSimova = consultaSimovaModulo.ConsultaDadosSimova(SimovaEntidadeEnum.Funcionario, mecanico);
                if (dadosSimova != null)
                {
                    retorno.DadosSimova = new DadosSimovaModel
                    {
                        IdSimova = dadosSimova.Id,
                        Status = dadosSimova.StatusSincronizacao
                    };
                }
            }
        }
        catch (Exception ex)
        {
            // The error log gets a FuncoesGerais built without the shared DbContext, and the
            // message carries the mechanic code and method name.
            new FuncoesGerais().GravaLogErro(empresa, revenda, $"{"Erro ao consultar dados de integração do funcionário (simova) no cadastro de mecânico"}: {mecanico} ({nameof(ObterDadosMecanico)})", nameof(ManutencaoMecanicoModulo), ex.Message);
        }

        return retorno;
    }

    /// <summary>
    /// Incluir mecânico
    /// </summary>
    /// <param name="model">Model de inserção de mecânico</param>
    public void IncluirMecanico(RequestSalvarModel model)
    {
        // Validation runs before any read or transaction. A VW dealership with no TipoServicoVw
        // fails here with nothing written.
        ValidarTipoServicoVw(model);

        // Absence dates reach the insert only if the Selrozo check passes. Otherwise they are
        // cleared here.
        if (!ValidarAusenciaTemporariaSelrozo(model.DadosMecanico))
        {
            model.DadosMecanico.DtaInicioAusencia = null;
            model.DadosMecanico.DtaFimAusencia = null;
        }

        //Verificar se o registro já existe
        var ofiMecanicoModulo = new OfiMecanicoModulo(DbContext);
        // The duplicate check uses the composite key empresa, revenda and mecanico, and runs
        // before the transaction is opened.
        var mecanico = ofiMecanicoModulo.ObterMecanico(model.DadosMecanico.Empresa, model.DadosMecanico.Revenda, model.DadosMecanico.Mecanico);
        if (mecanico != null) throw new BeltaroException("Item já registrado");

        // From here until CommitTransaction, every write gets this transaction, so the mechanic,
        // its specialties, objectives and audit entry commit or roll back together.
        var transaction = DbContext.IniciaTransacao();

        try
        {
            // Incluir OFI_MECANICO

            var dadosMecanicoModel = new DadosMecanicoModel()
            {
                Empresa = model.DadosMecanico.Empresa,
                Revenda = model.DadosMecanico.Revenda,
                Mecanico = model.DadosMecanico.Mecanico,
                Usuario = model.DadosMecanico.Usuario,
                Nome = model.DadosMecanico.Nome,
                Equipe = model.DadosMecanico.Equipe,
                SecaoOficina = model.DadosMecanico.SecaoOficina,
                HorarioOficina = model.DadosMecanico.HorarioOficina,
                PerComissao = model.DadosMecanico.PerComissao,
                ValHora = model.DadosMecanico.ValHora,
                Status = model.DadosMecanico.Status,
                TipoServicoVw = model.DadosMecanico.TipoServicoVw,
                Produtivo = model.DadosMecanico.Produtivo ?? 'S',
                CdtAberto = model.DadosMecanico.CdtAberto ?? 'N',
                CertificadoMasterDiagnosis = model.DadosMecanico.CertificadoMasterDiagnosis,
                CertificadoTeam21 = model.DadosMecanico.CertificadoTeam21,
                CodPreparador = model.DadosMecanico.CodPreparador,
                CodPulsarGmb = model.DadosMecanico.CodPulsarGmb,
                CodStarFord = model.DadosMecanico.CodStarFord,
                DtaFimAusencia = model.DadosMecanico.DtaFimAusencia,
                DtaInicioAusencia = model.DadosMecanico.DtaInicioAusencia,
                IdServiceBoxPsa = model.DadosMecanico.IdServiceBoxPsa,
                NivelHabilidadeSelrozo = model.DadosMecanico.NivelHabilidadeSelrozo,
                PermiteAgendamento = model.DadosMecanico.PermiteAgendamento,
                FormaComissao = model.DadosMecanico.FormaComissao,
                HorarioOficinaSab = model.DadosMecanico.HorarioOficinaSab,
                SiglaMec = model.DadosMecanico.SiglaMec
            };
            ofiMecanicoModulo.IncluirMecanico(dadosMecanicoModel, transaction);

            // Incluir OFI_ESPECIALIDADE_MECANICO
            var ofiEspecialidadeModulo = new OfiEspecialidadeMecanicoModulo(DbContext);
            // The specialty and objective lists are optional. A null or empty list simply inserts
            // no child rows for that table.
            if (model.Especialidades.IsAny())
            {
                foreach (var especialidade in model.Especialidades)
                {
                    ofiEspecialidadeModulo.IncluirEspecialidadeMecanico(new()
                    {
                        Empresa = model.DadosMecanico.Empresa,
                        Revenda = model.DadosMecanico.Revenda,
                        Mecanico = model.DadosMecanico.Mecanico,
                        Especialidade = especialidade.Especialidade,
                        Nota = especialidade.Nota,
                    }, transaction);
                }
            }

            // Incluir GER_OBJETIVO_MECANICO
            var objetivoMecanicoModulo = new GerObjetivoMecanicoModulo(DbContext);
            if (model.Objetivos.IsAny())
            {
                foreach (var objetivo in model.Objetivos)
                {
                    // Null objective values are stored as 0. For example, { AnoMes, ValObjetivoMo
                    // = null, ValObjetivoPecas = 1500 } is inserted with ValObjetivoMo 0.
                    objetivoMecanicoModulo.IncluirObjetivoMecanico(new()
                    {
                        Empresa = model.DadosMecanico.Empresa,
                        Revenda = model.DadosMecanico.Revenda,
                        Mecanico = model.DadosMecanico.Mecanico,
                        AnoMes = objetivo.AnoMes,
                        ValObjetivoMo = objetivo.ValObjetivoMo ?? 0,
                        ValObjetivoPecas = objetivo.ValObjetivoPecas ?? 0
                    }, transaction);
                }
            }

            // Audit entry with operation "I" on OFI_MECANICO. The key is empresa-revenda-mecanico,
            // e.g. "1-2-15". For an insert, the same model is passed as both the before and after
            // state.
            new FuncoesGerais(DbContext).GravaLogAlteracao(
                model.DadosMecanico.Empresa,
                model.DadosMecanico.Revenda,
                "I",
                "OFI_MECANICO",
                $"{model.DadosMecanico.Empresa}-{model.DadosMecanico.Revenda}-{model.DadosMecanico.Mecanico}",
                dadosMecanicoModel,
                dadosMecanicoModel,
                transaction);

            // COMMIT
            DbContext.CommitTransaction();

            // Runs after the commit and catches its own errors, so a Simova outage does not undo
            // the new mechanic. Its boolean result is ignored here.
            SincronizarFuncionarioSimova(model.DadosMecanico.Empresa, model.DadosMecanico.Revenda, model.DadosMecanico.Mecanico);
        }
        catch (Exception)
        {
            // Rollback and a bare rethrow keep the original exception and stack trace for the
            // caller.
            DbContext.RollbackTransaction();
            throw;
        }
    }

    /// <summary>
    /// Returns true only when the dealership uses Simova and SincronizaFuncionario finished without
    /// throwing. It returns false when the integration is off, or after logging a sync exception.
    /// Callers decide whether false is an error.
    /// </summary>
    private bool SincronizarFuncionarioSimova(int empresa, int revenda, int mecanico)
    {
        if (new SimovaParametrosModulo().UsaIntegracaoSimova(empresa, revenda))
        {
            try
            {
                var comunModulo = new SimovaComunicacaoModulo(empresa, revenda);
                // The second argument is passed as false, and the method's result is not
                // inspected. Reaching the next line is what counts as success.
                comunModulo.SincronizaFuncionario(mecanico, false);
                return true;
            }
            catch (Exception ex)
            {
                new FuncoesGerais().GravaLogErro(empresa, revenda, $"{"Erro ao sincronizar funcionário no cadastro de mecânico"}: {mecanico} ({nameof(SincronizarFuncionarioSimova)})", nameof(ManutencaoMecanicoModulo), ex.Message);
            }
        }

        return false;
    }

    /// <summary>
    /// Rejects a null or empty TipoServicoVw only when the dealership's Marca is exactly "VW". If
    /// the dealership is not found, the null-conditional lets the request through.
    /// </summary>
    private void ValidarTipoServicoVw(RequestSalvarModel model)
    {
        if (string.IsNullOrEmpty(model.DadosMecanico.TipoServicoVw))
        {
            var gerRevendaModulo = new GerRevendaModulo(DbContext);
            var revenda = gerRevendaModulo.ObterGerRevenda(model.DadosMecanico.Empresa, model.DadosMecanico.Revenda);
            if (revenda?.Marca == "VW") throw new BeltaroException("Tipo de serviço não informado.");
        }
    }

    /// <summary>
    /// Returns the uploaded bytes of a JPEG file, or an empty array for a zero-length upload, which
    /// skips the format check entirely.
    /// </summary>
    private byte[] ValidarFotoMecanico(IFormFile fotoMecanico)
    {
        byte[] imageData;

        if (fotoMecanico.Length > 0)
        {
            // The content type is upper-cased before matching, so "image/jpeg" matches "JPEG" and
            // "image/jpg" matches "JPG". Because the test uses Contains, any type containing
            // either text is accepted.
            var contentType = fotoMecanico.ContentType.ToUpper();

            if (!contentType.Contains("JPEG") && !contentType.Contains("JPG"))
                throw new BeltaroException("A foto precisar estar no formato JPEG, ou JPG.");

            // The whole file is buffered in memory and the stream is disposed at the end of the
            // block.
            using var memstream = new System.IO.MemoryStream();
            fotoMecanico.CopyTo(memstream);
            imageData = memstream.ToArray();
        }
        else return Array.Empty<byte>();

        return imageData;
    }

    /// <summary>
    /// Returns true only when the absence dates should be kept. Otherwise it returns false, and
    /// callers then clear both dates. Invalid ranges or schedule conflicts throw instead of
    /// returning.
    /// </summary>
    private bool ValidarAusenciaTemporariaSelrozo(InputMecanicoModel dadosMecanico)
    {
        // Status 0 (active) and 2 (dismissed) never carry an absence period. Any other status
        // value is treated as an absence, and only those get the Selrozo date checks.
        if (dadosMecanico.Status is not StatusAtivo &&
            dadosMecanico.Status is not StatusDesativado)
        {
            // The dealership is loaded only for non-0, non-2 statuses, and the date checks apply
            // only when its Marca is "TOYO". Any other brand returns false.
            var gerRevendaModulo = new GerRevendaModulo(DbContext);
            var revenda = gerRevendaModulo.ObterGerRevenda(dadosMecanico.Empresa, dadosMecanico.Revenda);
            if (revenda?.Marca == "TOYO")
            {
                // With no start date, nothing is validated and false is returned. With a start
                // date but no end date, it also returns false, so both dates are dropped rather
                // than rejected.
                if (dadosMecanico.DtaInicioAusencia.HasValue)
                {
                    if (!dadosMecanico.DtaFimAusencia.HasValue) return false;
                    // Trace for Status 1 and TOYO: a start of 10:00 with an end of 09:00 throws
                    // here. A start of 09:00 with an end of 18:00 goes on to the schedule check.
                    if (dadosMecanico.DtaFimAusencia.Value < dadosMecanico.DtaInicioAusencia.Value)
                        throw new BeltaroException("Data/Hora final menor que a Data/Hora inicial.");

                    var programacaoModulo = new OfiProgramacaoOficinaModulo(DbContext);
                    // An absence may not overlap existing workshop appointments for this mechanic
                    // in the closed period between the start and end dates. The user must move or
                    // cancel them first.
                    if (programacaoModulo.MecanicoPossuiAgendamentoPeriodo(dadosMecanico.Empresa, dadosMecanico.Revenda, dadosMecanico.Mecanico, dadosMecanico.DtaInicioAusencia.Value, dadosMecanico.DtaFimAusencia.Value))
                        throw new BeltaroException("Técnico com agendamento no período. Primeiro cancele ou distribuía o agendamento deste período, para registrar a ausência");

                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Verifica se o mecânico possui agendamento futuro, caso possua, exibe uma exceção
    /// </summary>
    /// <param name="dadosMecanico">Dados do mecânico</param>
    private void VerificarAgendamentoFuturo(InputMecanicoModel dadosMecanico)
    {
        if (new OfiProgramacaoOficinaModulo(DbContext).MecanicoPossuiAgendamentoFuturo(dadosMecanico.Empresa, dadosMecanico.Revenda, dadosMecanico.Mecanico))
            throw new BeltaroException("Existem agendamentos futuros para este mecânico. Para continuar, primeiro ajuste ou exclua os agendamentos, e assim, marcá-lo como demitido!");
    }

    /// <summary>
    /// Alterar mecânico
    /// </summary>
    /// <param name="model">Model de alteração de mecânico</param>
    public void AlterarMecanico(RequestSalvarModel model)
    {
        // The checks run in this order: service type, existence, dismissal schedules, then absence
        // dates. Each one can throw before the transaction opens.
        ValidarTipoServicoVw(model);

        //Verificar se o registro já existe
        var ofiMecanicoModulo = new OfiMecanicoModulo(DbContext);
        // The loaded record is later edited in place and saved, so fields that the loop below does
        // not assign keep their stored values.
        var dadosMecanicoModel = ofiMecanicoModulo.ObterMecanico(model.DadosMecanico.Empresa, model.DadosMecanico.Revenda, model.DadosMecanico.Mecanico);
        if (dadosMecanicoModel == null) throw new BeltaroException(MecanicoInvalido);

        // Se for passado para o mecânico ser demitido, verificar se o mecânico não possui agendamentos futuros
        // Caso possua, exceção gerada: Mecanico com agendamentos
        if (model.DadosMecanico.Status == StatusDesativado && dadosMecanicoModel.Status != StatusDesativado)
        {
            VerificarAgendamentoFuturo(model.DadosMecanico);
        }

        // Absence dates are kept only when the Selrozo absence check passes. In every other case,
        // including a non-Selrozo brand, Status 0 or 2, or a start date with no end date, both
        // dates are cleared and the stored absence is wiped.
        if (!ValidarAusenciaTemporariaSelrozo(model.DadosMecanico))
        {
            model.DadosMecanico.DtaInicioAusencia = null;
            model.DadosMecanico.DtaFimAusencia = null;
        }

        // The transaction opens only after all validation has passed, so validation failures never
        // need a rollback.
        var transaction = DbContext.IniciaTransacao();

        // Snapshot taken before the fields are overwritten, so the audit log gets real before and
        // after states.
        var dadosMecanicoModelAntes = dadosMecanicoModel.DeepCopy();

        try
        {
            // Alterar OFI_MECANICO
            dadosMecanicoModel.Usuario = model.DadosMecanico.Usuario;
            dadosMecanicoModel.Nome = model.DadosMecanico.Nome;
            dadosMecanicoModel.Equipe = model.DadosMecanico.Equipe;
            dadosMecanicoModel.SecaoOficina = model.DadosMecanico.SecaoOficina;
            dadosMecanicoModel.HorarioOficina = model.DadosMecanico.HorarioOficina;
            dadosMecanicoModel.PerComissao = model.DadosMecanico.PerComissao;
            dadosMecanicoModel.ValHora = model.DadosMecanico.ValHora;
            dadosMecanicoModel.Status = model.DadosMecanico.Status;
            dadosMecanicoModel.TipoServicoVw = model.DadosMecanico.TipoServicoVw;
            // Unlike the insert, Produtivo and CdtAberto are copied as received, with no 'S' or
            // 'N' fallback.
            dadosMecanicoModel.Produtivo = model.DadosMecanico.Produtivo;
            dadosMecanicoModel.CdtAberto = model.DadosMecanico.CdtAberto;
            dadosMecanicoModel.CertificadoMasterDiagnosis = model.DadosMecanico.CertificadoMasterDiagnosis;
            dadosMecanicoModel.CertificadoTeam21 = model.DadosMecanico.CertificadoTeam21;
            dadosMecanicoModel.CodPreparador = model.DadosMecanico.CodPreparador;
            dadosMecanicoModel.CodPulsarGmb = model.DadosMecanico.CodPulsarGmb;
            dadosMecanicoModel.CodStarFord = model.DadosMecanico.CodStarFord;
            dadosMecanicoModel.IdServiceBoxPsa = model.DadosMecanico.IdServiceBoxPsa;
            dadosMecanicoModel.NivelHabilidadeSelrozo = model.DadosMecanico.NivelHabilidadeSelrozo;
            dadosMecanicoModel.PermiteAgendamento = model.DadosMecanico.PermiteAgendamento;
            dadosMecanicoModel.FormaComissao = model.DadosMecanico.FormaComissao;
            dadosMecanicoModel.HorarioOficinaSab = model.DadosMecanico.HorarioOficinaSab;
            dadosMecanicoModel.SiglaMec = model.DadosMecanico.SiglaMec;

            // These are either the validated dates or nulls set above. A failed absence check
            // therefore also clears any absence already stored.
            dadosMecanicoModel.DtaInicioAusencia = model.DadosMecanico.DtaInicioAusencia;
            dadosMecanicoModel.DtaFimAusencia = model.DadosMecanico.DtaFimAusencia;

            ofiMecanicoModulo.AlterarMecanico(dadosMecanicoModel, transaction);

            // Excluir OFI_ESPECIALIDADE_MECANICO
            var ofiEspecialidadeModulo = new OfiEspecialidadeMecanicoModulo(DbContext);
            // Specialties are replaced wholesale: every row for this mechanic is deleted, then the
            // request's list is inserted. An empty or null list leaves the mechanic with none.
            ofiEspecialidadeModulo.ExcluirEspecialidadesMecanico(model.DadosMecanico.Empresa, model.DadosMecanico.Revenda, new int[] { model.DadosMecanico.Mecanico }, transaction);
            // Incluir OFI_ESPECIALIDADE_MECANICO
            if (model.Especialidades.IsAny())
            {
                foreach (var especialidade in model.Especialidades)
                {
                    ofiEspecialidadeModulo.IncluirEspecialidadeMecanico(new()
                    {
                        Empresa = model.DadosMecanico.Empresa,
                        Revenda = model.DadosMecanico.Revenda,
                        Mecanico = model.DadosMecanico.Mecanico,
                        Especialidade = especialidade.Especialidade,
                        Nota = especialidade.Nota,
                    }, transaction);
                }
            }

            // Incluir GER_OBJETIVO_MECANICO
            var objetivoMecanicoModulo = new GerObjetivoMecanicoModulo(DbContext);
            // Objectives follow the same delete-then-insert replacement as specialties, inside the
            // same transaction, with null values stored as 0.
            objetivoMecanicoModulo.ExcluirObjetivosMecanico(model.DadosMecanico.Empresa, model.DadosMecanico.Revenda, model.DadosMecanico.Mecanico, transaction);
            if (model.Objetivos.IsAny())
            {
                foreach (var objetivo in model.Objetivos)
                {
                    objetivoMecanicoModulo.IncluirObjetivoMecanico(new()
                    {
                        Empresa = model.DadosMecanico.Empresa,
                        Revenda = model.DadosMecanico.Revenda,
                        Mecanico = model.DadosMecanico.Mecanico,
                        AnoMes = objetivo.AnoMes,
                        ValObjetivoMo = objetivo.ValObjetivoMo ?? 0,
                        ValObjetivoPecas = objetivo.ValObjetivoPecas ?? 0
                    }, transaction);
                }
            }


            // Audit entry with operation "A". It records the deep-copied snapshot as the before
            // state and the edited model as the after state.
            new FuncoesGerais(DbContext).GravaLogAlteracao(
                model.DadosMecanico.Empresa,
                model.DadosMecanico.Revenda,
                "A",
                "OFI_MECANICO",
                $"{model.DadosMecanico.Empresa}-{model.DadosMecanico.Revenda}-{model.DadosMecanico.Mecanico}",
                dadosMecanicoModelAntes,
                dadosMecanicoModel,
                transaction);

            // COMMIT
            DbContext.CommitTransaction();

            // Sync runs only after the commit. A failure is logged inside the helper and does not
            // affect the saved update.
            SincronizarFuncionarioSimova(model.DadosMecanico.Empresa, model.DadosMecanico.Revenda, model.DadosMecanico.Mecanico);
        }
        catch (Exception)
        {
            DbContext.RollbackTransaction();
            throw;
        }
    }

    /// <summary>
    /// Exclui mecânico
    /// </summary>
    /// <param name="empresa">Empresa</param>
    /// <param name="revenda">Revenda</param>
    /// <param name="mecanico">Mecanico</param>
    public void ExcluirMecanico(int empresa, int revenda, int mecanico)
    {
        // Validar se o mecânico existe
        var ofiMecanicoModulo = new OfiMecanicoModulo(DbContext);
        // The record is read before deletion so it can be written to the audit log afterwards.
        var mecanicoModel = ofiMecanicoModulo.ObterMecanico(empresa, revenda, mecanico);
        if (mecanicoModel == null) throw new BeltaroException(MecanicoInvalido);

        var transaction = DbContext.IniciaTransacao();

        try
        {
            var ofiEspecialidadeModulo = new OfiEspecialidadeMecanicoModulo(DbContext);
            var gerObjetivoModulo = new GerObjetivoMecanicoModulo(DbContext);
            // OFI_ESPECIALIDADE_MECANICO
            ofiEspecialidadeModulo.ExcluirEspecialidadesMecanico(empresa, revenda, new int[] { mecanico }, transaction);
            gerObjetivoModulo.ExcluirObjetivosMecanico(empresa, revenda, mecanico, transaction);

            // Any failure deleting the parent row is logged with its real message, then replaced
            // by a generic "record in use" BeltaroException. The outer catch then rolls back the
            // child deletions too.
            try
            {
                // OFI_MECANICO
                ofiMecanicoModulo.ExcluirMecanico(empresa, revenda, mecanico, transaction);
            }
            catch (Exception ex)
            {
                new FuncoesGerais().GravaLogErro(empresa, revenda, "Erro ao excluir mecânico (ExcluirMecanico)", nameof(ManutencaoMecanicoModulo), ex.Message, "");
                throw new BeltaroException("Atenção! Registro está sendo utilizado, não é possível realizar ação.");
            }
            
            // Audit entry with operation "E". It passes the pre-deletion record as both states.
            new FuncoesGerais(DbContext).GravaLogAlteracao(
                empresa,
                revenda,
                "E",
                "OFI_MECANICO",
                $"{empresa}-{revenda}-{mecanico}",
                mecanicoModel,
                mecanicoModel,
                transaction);

            // COMMIT
            DbContext.CommitTransaction();

            // Simova is told about the removal only after the commit, using the same
            // log-and-return-false handling as insert and update.
            SincronizarFuncionarioSimova(empresa, revenda, mecanico);
        }
        catch (Exception)
        {
            DbContext.RollbackTransaction();
            throw;
        }
    }

    /// <summary>
    /// Sincroniza o mecânico com o Simova, após o usuário ter atualizado algum dado
    /// </summary>
    /// <param name="empresa">Empresa</param>
    /// <param name="revenda">Revenda</param>
    /// <param name="mecanico">Mecanico</param>
    /// <returns>Dados para exibição dos dados de integração Simova</returns>
    /// <exception cref="BeltaroException"></exception>
    public DadosSimovaModel SincronizarMecanicoSimova(int empresa, int revenda, int mecanico)
    {
        // Existence is checked with ExisteRegistro, without loading the full record.
        if (!new OfiMecanicoModulo(DbContext).ExisteRegistro(empresa, revenda, mecanico))
            throw new BeltaroException(MecanicoInvalido);

        // The result is returned only when both the sync succeeds and the following query finds
        // the Simova record. Integration off, a sync failure or an empty query all end in the
        // exception below.
        if (SincronizarFuncionarioSimova(empresa, revenda, mecanico))
        {
            var consultaSimovaModulo = new SimovaConsultaModulo(empresa, revenda);
            var dadosSimova = consultaSimovaModulo.ConsultaDadosSimova(SimovaEntidadeEnum.Funcionario, mecanico);
            if (dadosSimova != null)
            {
                return new DadosSimovaModel
                {
                    IdSimova = dadosSimova.Id,
                    Status = dadosSimova.StatusSincronizacao
                };
            }
        }
        // A single message covers every failure case. Exceptions thrown by ConsultaDadosSimova
        // itself are not caught here and propagate instead.
        throw new BeltaroException("Não foi possível sincronizar. Verifique se a integração com o Simova está habilitada e se os parâmetros estão devidamente configurados.");
    }

    /// <summary>
    /// Replicar especialidades de um mecânico para outros mecânicos
    /// </summary>
    /// <param name="empresa">Empresa</param>
    /// <param name="revenda">Revenda</param>
    /// <param name="mecanicoOrigem">Mecanico origem</param>
    /// <param name="mecanicosDestino">Mecanicos destino</param>
    /// <exception cref="BeltaroException"></exception>
    public void ReplicarEspecialidades(int empresa, int revenda, int mecanicoOrigem, int[] mecanicosDestino)
    {
        // Only the source mechanic is verified to exist. Destination codes go straight to the
        // delete and copy calls.
        if (!new OfiMecanicoModulo(DbContext).ExisteRegistro(empresa, revenda, mecanicoOrigem))
            throw new BeltaroException(MecanicoInvalido);

        var transaction = DbContext.IniciaTransacao();

        try
        {
            var ofiEspecialidadeModulo = new OfiEspecialidadeMecanicoModulo(DbContext);

            // Excluir todas as especialidades dos mecânicos destino
            ofiEspecialidadeModulo.ExcluirEspecialidadesMecanico(empresa, revenda, mecanicosDestino, transaction);

            // Copies run one destination at a time within the same transaction. A failure on any
            // destination undoes all the deletions and copies.
            foreach (var mecanicoDestino in mecanicosDestino)
            {
                // Copiar as especialidades do mecânico origem para os demais mecânicos(destino)
                ofiEspecialidadeModulo.CopiarEspecialidadesMecanico(empresa, revenda, mecanicoOrigem, mecanicoDestino, transaction);
            }

            DbContext.CommitTransaction();
        }
        catch (Exception ex)
        {
            DbContext.RollbackTransaction();
            // Unlike the save paths, this catch logs the error after the rollback and then
            // rethrows.
            new FuncoesGerais().GravaLogErro(empresa, revenda, $"{"Erro ao replicar funcionalidades no cadastro de mecânico"}: {mecanicoOrigem} ({nameof(ReplicarEspecialidades)})", nameof(ManutencaoMecanicoModulo), ex.Message);
            throw;
        }
    }

    /// <summary>
    /// Lista de mecânicos produtivos (ativos ou com produtivo em outro canal)
    /// </summary>
    /// <param name="empresa">Empresa</param>
    /// <param name="revenda">Revenda</param>
    /// <returns>Lista de mecânicos</returns>
    public IEnumerable<ResponseMecanicoProdutivo> ListarMecanicosProdutivos(int empresa, int revenda)
    {
        // A null result from the lower module is returned as null. Otherwise each row is projected
        // to code and name and materialised into an array, which may be empty.
        var mecanicos = new OfiMecanicoModulo(DbContext).ListarMecanicosProdutivoResumido(empresa, revenda);
        if (mecanicos == null) return null;
        return mecanicos.Select(x => new ResponseMecanicoProdutivo
        {
            Codigo = x.Mecanico,
            Nome = x.Nome
        }).ToArray();
    }

    /// <summary>
    /// Migrar agendamentos, lançamentos do mecânico de origem para o destino.
    /// </summary>
    /// <param name="empresa">Empresa</param>
    /// <param name="revenda">Revenda</param>
    /// <param name="mecanicoOrigem">Mecanico origem</param>
    /// <param name="mecanicoDestino">Mecanico destino</param>
    /// <exception cref="BeltaroException"></exception>
    public void MigrarAgendamentos(int empresa, int revenda, int mecanicoOrigem, int mecanicoDestino)
    {
        // As with replication, only the source mechanic is checked for existence.
        if (!new OfiMecanicoModulo(DbContext).ExisteRegistro(empresa, revenda, mecanicoOrigem))
            throw new BeltaroException(MecanicoInvalido);

        var transaction = DbContext.IniciaTransacao();

        try
        {
            // Three kinds of data move from the source to the destination mechanic in one
            // transaction: workshop schedule entries, Selrozo pool schedules and service order
            // entries. A failure in any step undoes all three.
            var programacaoOficinaModulo = new OfiProgramacaoOficinaModulo(DbContext);
            var bolsaoSelrozoModulo = new OfiBolsoesSelrozoModulo(DbContext);
            var servicoOsModulo = new OfiServicoOSModulo(DbContext);
            // Migrar agendamentos
            programacaoOficinaModulo.MigrarAgendamentosParaOutroMecanico(empresa, revenda, mecanicoOrigem, mecanicoDestino, transaction);
            bolsaoSelrozoModulo.MigrarAgendamentosParaOutroMecanico(empresa, revenda, mecanicoOrigem, mecanicoDestino, transaction);
            // Migrar lançamentos
            servicoOsModulo.MigrarLancamentosParaOutroMecanico(empresa, revenda, mecanicoOrigem, mecanicoDestino, transaction);

            DbContext.CommitTransaction();
        }
        catch (Exception ex)
        {
            DbContext.RollbackTransaction();
            // The log message records both codes as source->destination, e.g. "15->22", before the
            // exception is rethrown.
            new FuncoesGerais().GravaLogErro(empresa, revenda, $"{"Erro ao migrar agendamentos no cadastro de mecânico"}: {mecanicoOrigem}->{mecanicoDestino} ({nameof(MigrarAgendamentos)})", nameof(ManutencaoMecanicoModulo), ex.Message);
            throw;
        }
    }

    /// <summary>
    /// Not wrapped in a transaction. Validation errors, such as a non-JPEG file, throw before
    /// anything is stored.
    /// </summary>
    public void AtualizarFotoMecanico(int empresa, int revenda, int mecanico, IFormFile foto)
    {
        var imageData = ValidarFotoMecanico(foto);

        // The bytes are converted to Base64, passed to RedimensionarImagem with 67 and 67 as
        // dimensions, and the returned value is what AlterarFotoMecanico stores.
        new OfiMecanicoModulo(DbContext).AlterarFotoMecanico(empresa, revenda, mecanico, CNPUtilsInfra.RedimensionarImagem(Convert.ToBase64String(imageData), 67, 67, true));
    }
}
