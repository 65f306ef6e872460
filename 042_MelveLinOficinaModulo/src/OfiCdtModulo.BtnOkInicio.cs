/*
 * Records the start of a timed service entry (CDT) for a mechanic on a service order.
 * BtnOkInicioCdt first validates the request: the order of checked services, the required fields,
 * the start time against the order's emission date, schedule overlaps for one brand setup, and
 * existing entries at the same start time. It then loads the mechanic's shift and break times into
 * an InicioCdtContexto and passes that context by ref to ExecutarInserirCdtNormal or
 * ExecutarInserirCdt, depending on TipoHora. Afterwards it may delete a parked-vehicle record and
 * call SolicitaEnvioSMS, whose warning text is returned in the result's MensagemAlerta.
 */
using MelveLin.Infra.Interfaces;
using System;
using System.Data;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using System.Linq;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Oficina.CDT;
using MelveLin.Geral;
using MelveLin.Infra;
using MelveLin.Utils;
using MelveLin.DTO.Models.Oficina.CDT.Servico;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiCdtModulo : BaseModulo
    {
        /// <summary>
        /// Recreated at the start of every BtnOkInicioCdt call and handed to the insertion step
        /// through the context, so it always uses the current DbContext.
        /// </summary>
        OfiMecanicoServicoOsModulo ofiMecanicoServico;

        /// <summary>
        /// How many service lines of the order the mechanic is assigned to (OFI_MECANICO_SERVICO_OS).
        /// </summary>
        private const string RetornaQuantidadeMecanicoQuery = @"select count(*)
                                                                  from OFI_MECANICO_SERVICO_OS
                                                                 where EMPRESA = :Empresa
                                                                   and REVENDA = :Revenda
                                                                   and NRO_OS = :numeroOs
                                                                   and MECANICO = :mecanico";

        /// <summary>
        /// Returns the assignment count only when VerificaMarca accepts the brand and TipoMarca is
        /// 'C'; otherwise it returns null, meaning the count does not apply to this dealer.
        /// </summary>
        private int? RetornaQuantidadeMecanico(GerRevendaCompleto infoRevenda, int numeroOs, int mecanico)                
        {
            if(CNPMarcas.VerificaMarca(infoRevenda.Marca, "RENNOTIA") && infoRevenda.TipoMarca.Value == 'C')
            {
                // The anonymous object's property names (Empresa, Revenda, numeroOs, mecanico)
                // bind by name to the :Empresa, :Revenda, :numeroOs and :mecanico parameters of
                // the query.
                var result = DbContext.ExecuteScalar<int>(RetornaQuantidadeMecanicoQuery, new { infoRevenda.Empresa, infoRevenda.Revenda, numeroOs, mecanico });
                return result;
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// Every validation failure throws BeltaroException before either insertion method runs, so
        /// a rejected request writes nothing. The optional transaction is passed to every lookup
        /// and write.
        /// </summary>
        public BtnOkInicioCdtResult BtnOkInicioCdt(BtnOkInicioCdtRequest cdt, IDbTransaction transaction = null)
        {
            ofiMecanicoServico = new OfiMecanicoServicoOsModulo(DbContext);
            BtnOkInicioCdtResult result = new BtnOkInicioCdtResult();
            var addLabor = false;            

            var ofiServicoOsModulo = new OfiServicoOSModulo(DbContext);
            var ofiOrdemServicoModulo = new OfiOrdemServicoModulo(DbContext);
            var ofiProgramacaoOficinaModulo = new OfiProgramacaoOficinaModulo(DbContext);
            
            DateTime dtaAtendimentoOs = cdt.DataInicioCdt.GetValueOrDefault().Date == DateTime.MinValue.Date ? DateTime.Now.Date : cdt.DataInicioCdt.Value.Date;

            var infoRevenda = new GerRevendaModulo(DbContext).ObterGerRevenda(cdt.Empresa, cdt.Revenda, transaction);

            // The parameters are loaded only when the caller did not supply them, and they are
            // stored on the request object itself, which the caller can see.
            if (cdt.ParametroCdt == null) cdt.ParametroCdt = new OfiParametroCDTModulo(DbContext).GetParametroCDT(cdt.Empresa, cdt.Revenda, transaction);

            // The checked services must form an unbroken run at the start of the list. The first
            // item sets addLabor; after a false, any later 'S' throws. For S,S,N the check passes.
            // For N,S it throws on the second item. For S,N,S it throws on the third item.
            if (cdt.ParametroCdt.AjustarHorAgendaMec == 'S' && cdt.OutrosServicosOs.Count > 0)
            {
                bool primeiro = true;
                foreach (var item in cdt.OutrosServicosOs)
                {
                    if (primeiro == true)
                    {
                        addLabor = item.Ativo == 'S';
                        primeiro = false;
                    }
                    else if (addLabor == true)
                    {
                        if (item.Ativo != 'S')
                        {
                            addLabor = false;
                        }
                    }
                    else if (addLabor == false)
                    {
                        if (item.Ativo == 'S')
                        {
                            throw new BeltaroException("Os serviços marcados devem seguir a ordem dos agendamentos.\n\nSelecione os serviços na sequência, para lançar serviços com continuação.");
                        }
                    }
                }
            }

            // These required-field checks run after the ordering check, so a bad selection order
            // is reported before a missing field.
            if (!cdt.CodigoMecanico.HasValue)
                throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "mecânico"));

            if (!cdt.SecaoMecanico.HasValue)
                throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "seção do mecânico"));

            if (!cdt.SecaoServico.HasValue)
                throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "seção onde será executado"));

            if(!cdt.DataInicioCdt.HasValue)
                throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "hora inicial"));

            if(string.IsNullOrEmpty(cdt.TipoServico))
                throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "tipo do serviço"));

            // Combines the chosen date with the time of day from DataInicioCdt. This single value
            // drives the overlap check, the duplicate lookups and the insertion, so all three
            // compare the same instant.
            var dataInicial = dtaAtendimentoOs + cdt.DataInicioCdt.Value.TimeOfDay;

            dataInicial = dataInicial.ZeraSegundos();

            // When the order number is null or not positive, the emission date check is skipped.
            // If ObterDtaEmissao returns null, the lifted < comparison is false and nothing is
            // thrown.
            if (cdt.ParametroCdt.BloquearLctoCDT == 'S')
            {
                if (cdt.NroOs > 0)
                {
                    DateTime? dtaEmissaoOs = ofiOrdemServicoModulo.ObterDtaEmissao(cdt.Empresa, cdt.Revenda, cdt.NroOs ?? 0, transaction);
                
                    if (dataInicial < dtaEmissaoOs)
                    {
                        throw new BeltaroException("Data Lançamento do CDT não pode ser inferior que a Data de Emissão da O.S.");
                    }
                }
            }

            // Becomes true only for Marca "RENNOTIA" with TipoMarca 'C' and InsereChipAgendamento
            // 'S', and only when no programmed slot overlaps the window. The window is dataInicial
            // plus HoraPadrao hours, so HoraPadrao 2 at 08:00 checks 08:00–10:00. A null
            // HoraPadrao gives a zero-length window.
            bool insereChipRENNOTIA = false;
            if (infoRevenda.Marca == "RENNOTIA")
            {
                if (infoRevenda.TipoMarca == 'C')
                {
                    if (cdt.ParametroCdt.InsereChipAgendamento == 'S')
                    {
                        var programacao = ofiProgramacaoOficinaModulo.ExisteInterseccaoHorarios(cdt.Empresa, cdt.Revenda, cdt.CodigoMecanico.Value,
                            dataInicial, dataInicial.AddMinutes((cdt.HoraPadrao.GetValueOrDefault(0) * 60)), transaction);
                        if (programacao)
                        {
                            // An overlapping slot is accepted only when it is the same mechanic,
                            // order, launch number and service over the same window. Any other
                            // overlap throws below.
                            if (ofiProgramacaoOficinaModulo.MesmoServicoAgendado(new MesmoServicoAgendadoModel() { Empresa = cdt.Empresa, Revenda = cdt.Revenda, Mecanico = cdt.CodigoMecanico ?? 0, NroOs= cdt.NroOs ?? 0, NroLancamento=cdt.NroLancamento ?? 0, Servico = cdt.Servico, DataIni = dataInicial, DataFim = dataInicial.AddMinutes((cdt.HoraPadrao.GetValueOrDefault(0) * 60)) }, transaction))
                            {
                                // The slot already holds this booking, so no new chip is inserted
                                // for it. insereChipRENNOTIA becomes true only when no booking
                                // overlaps.
                                insereChipRENNOTIA = false;
                            }
                            else
                            {
                                throw new BeltaroException($"Apontamento não permitido. \nJá existe outro serviço programado para o mesmo horário. \nReprograme o serviço, para somente depois iniciar o apontamento.");
                            }
                        }
                        else
                        {
                            insereChipRENNOTIA = true;
                        }
                    }
                }
            }

            //Aplicado a validação logo após validar o serviço do CDT para evitar apontamento duplicado
            string sql = @"Select CDT.EMPRESA Empresa, 
                                     (Select MODELO_SERVICO from OFI_SERVICO where EMPRESA = CDT.EMPRESA and SERVICO = CDT.SERVICO) ModeloServico,
                                     (Select MAODEOBRA from OFI_SERVICO where EMPRESA = CDT.EMPRESA and SERVICO = CDT.SERVICO) Maodeobra 
                                  from OFI_CDT CDT 
                                  where CDT.EMPRESA = :Empresa
                                  and CDT.REVENDA = :Revenda
                                  and CDT.MECANICO = :CodigoMecanico 
                                  and CDT.DTA_INICIO = :dataInicial
                                  and CDT.NRO_OS = :NroOs 
                                  and CDT.NRO_LANCAMENTO = :NroLancamento ";
            
            // Looks for an existing entry with the same mechanic, the exact same start, order and
            // launch number. A hit throws, and the message uses the model and labor codes taken
            // from OFI_SERVICO through the subselects.
            var _cdt = DbContext.Obter<MaodeobraModeloServicoModel>(sql, new { cdt.Empresa, cdt.Revenda, cdt.CodigoMecanico, dataInicial, cdt.NroOs, cdt.NroLancamento}, transaction);
            if (_cdt != null)
            {
                throw new BeltaroException($"O serviço [{_cdt.ModeloServico + " - " + _cdt.Maodeobra}] já está lançado no horário informado.");
            }
            bool _existe = false;
            string _descServico = "";
            // Repeats the same lookup for every checked additional service, using that item's
            // launch number. Every checked item is queried before the throw, so when several
            // match, the message names the last one found.
            foreach(var item in cdt.OutrosServicosOs)
            {
                if (item.Ativo == 'S')
                {
                    sql = @"Select CDT.EMPRESA Empresa, 
                                     (Select MODELO_SERVICO from OFI_SERVICO where EMPRESA = CDT.EMPRESA and SERVICO = CDT.SERVICO) ModeloServico,
                                     (Select MAODEOBRA from OFI_SERVICO where EMPRESA = CDT.EMPRESA and SERVICO = CDT.SERVICO) Maodeobra 
                                  from OFI_CDT CDT 
                                  where CDT.EMPRESA = :Empresa
                                  and CDT.REVENDA = :Revenda
                                  and CDT.MECANICO = :CodigoMecanico 
                                  and CDT.DTA_INICIO = :dataInicial
                                  and CDT.NRO_OS = :NroOs 
                                  and CDT.NRO_LANCAMENTO = :NroLancamento ";
                    _cdt = DbContext.Obter<MaodeobraModeloServicoModel>(sql, new { cdt.Empresa, cdt.Revenda, cdt.CodigoMecanico, dataInicial, cdt.NroOs, NroLancamento = item.NroLancamento }, transaction);
                    if (_cdt != null)
                    {
                        _descServico = _cdt.ModeloServico + " - " + _cdt.Maodeobra;
                        _existe = true;
                    }
                }
            }
            if(_existe == true)
            {
                throw new BeltaroException($"O serviço [{_descServico}] já está lançado no horário informado.");
            }

            // The context carries the request, the transaction, the dealer data, the chip flag and
            // the module instances into the insertion methods. Each shift and break time starts at
            // FromOADate(0), which is 1899-12-30 midnight, and the schedule checks below compare
            // against that same value.
            InicioCdtContexto contexto = new InicioCdtContexto { cdt = cdt, modulo = this, transaction = transaction, infoRevenda = infoRevenda, ofiServicoOsModulo = ofiServicoOsModulo, insereChipRENNOTIA = insereChipRENNOTIA, ofiMecanicoServico = ofiMecanicoServico };
            contexto.horaIniTurno1 = DateTime.FromOADate(0);
            contexto.horaFimTurno1 = DateTime.FromOADate(0);
            contexto.horaIniTurno2 = DateTime.FromOADate(0);
            contexto.horaFimTurno2 = DateTime.FromOADate(0);
            contexto.horaIniIntervalo1 = DateTime.FromOADate(0);
            contexto.horaFimIntervalo1 = DateTime.FromOADate(0);
            contexto.horaIniIntervalo2 = DateTime.FromOADate(0);
            contexto.horaFimIntervalo2 = DateTime.FromOADate(0);

            var mecanico = new OfiMecanicoModulo(DbContext).ObterOfiMecanico(cdt.Empresa, cdt.Revenda, cdt.CodigoMecanico.GetValueOrDefault(0), transaction);
            int usedHoranOficina = mecanico.HorarioOficina;
            
            // On Saturdays, a mechanic with a Saturday schedule code uses it instead of the
            // weekday code. For example, HorarioOficina 3 with HorarioOficinaSabado 7 loads
            // schedule 7 for a Saturday start.
            if(mecanico.HorarioOficinaSabado.HasValue && dataInicial.DayOfWeek == DayOfWeek.Saturday)
            {
                usedHoranOficina = mecanico.HorarioOficinaSabado.GetValueOrDefault(0);
            }

            // When no schedule is found, every shift and break time in the context keeps its
            // FromOADate(0) initial value.
            var programacaoMecanico = new OfiHorarioMecanicoModulo(DbContext).GetOfiHorarioMecanico(cdt.Empresa, cdt.Revenda, usedHoranOficina, transaction);

            if (programacaoMecanico != null)
            {
                // Only the time of day is taken from the stored schedule and placed on the service
                // date. Shift times are non-nullable and are skipped when equal to FromOADate(0);
                // break times are nullable and are skipped when they have no value.
                if (programacaoMecanico.inicioTurno1 != DateTime.FromOADate(0)) contexto.horaIniTurno1 = dtaAtendimentoOs + programacaoMecanico.inicioTurno1.TimeOfDay;
                if (programacaoMecanico.finalTurno1 != DateTime.FromOADate(0)) contexto.horaFimTurno1 = dtaAtendimentoOs + programacaoMecanico.finalTurno1.TimeOfDay;
                if (programacaoMecanico.inicioTurno2 != DateTime.FromOADate(0)) contexto.horaIniTurno2 = dtaAtendimentoOs + programacaoMecanico.inicioTurno2.TimeOfDay;
                if (programacaoMecanico.finalTurno2 != DateTime.FromOADate(0)) contexto.horaFimTurno2 = dtaAtendimentoOs + programacaoMecanico.finalTurno2.TimeOfDay;
                if (programacaoMecanico.inicioIntervalo1.HasValue) contexto.horaIniIntervalo1 = dtaAtendimentoOs + programacaoMecanico.inicioIntervalo1.Value.TimeOfDay;
                if (programacaoMecanico.finalIntervalo1.HasValue) contexto.horaFimIntervalo1 = dtaAtendimentoOs + programacaoMecanico.finalIntervalo1.Value.TimeOfDay;
                if (programacaoMecanico.inicioIntervalo2.HasValue) contexto.horaIniIntervalo2 = dtaAtendimentoOs + programacaoMecanico.inicioIntervalo2.Value.TimeOfDay;
                if (programacaoMecanico.finalIntervalo2.HasValue) contexto.horaFimIntervalo2 = dtaAtendimentoOs + programacaoMecanico.finalIntervalo2.Value.TimeOfDay;
            }

            bool enviarSms = false;

            // Whether to send an SMS is decided before the insertion, but the request itself is
            // made only after the entry has been written.
            var usaSms = new FuncoesGerais(DbContext).UsaSMS(cdt.Empresa, cdt.Revenda, transaction);

            if (usaSms)
            {
                enviarSms = ofiServicoOsModulo.EnviarSmsInicioServico(cdt.Empresa, cdt.Revenda, cdt.NroOs.GetValueOrDefault(0), cdt.TipoServico, transaction);
            }
            
            // Only 'N' selects the normal-hour insertion; any other TipoHora value, null included,
            // goes to ExecutarInserirCdt.
            if (cdt.TipoHora == 'N')
            {
                ExecutarInserirCdtNormal(ref contexto, dataInicial);
            }
            else
            {
                ExecutarInserirCdt(ref contexto, dataInicial);
            }

            // For the same brand setup as the chip check, the parked-vehicle record for the
            // order's plate is deleted once the service has started.
            if (infoRevenda.Marca == "RENNOTIA")
            {
                if (infoRevenda.TipoMarca == 'C')
                {
                    OfiVeiculosParadosModulo ofiVeiculosParados = new OfiVeiculosParadosModulo(DbContext);

                    ofiVeiculosParados.ExcluiRegistroOfiVeiculosParados(cdt.Empresa, cdt.Revenda,
                        ofiOrdemServicoModulo.RetornaPlacaVeiculo(cdt.Empresa, cdt.Revenda,
                        cdt.NroOs.GetValueOrDefault(0), transaction), transaction);
                }
            }

            if (enviarSms)
            {
                var TipoLcto = ofiServicoOsModulo.BuscaTipoLctoOs(cdt.Empresa, cdt.Revenda, cdt.NroOs.GetValueOrDefault(0), cdt.NroLancamento.GetValueOrDefault(0), transaction);

                var ClienteOs = ofiServicoOsModulo.BuscaClienteOs(cdt.Empresa, cdt.Revenda, cdt.NroOs.GetValueOrDefault(0), transaction);

                // An SMS is requested only when the order has a positive client code and a
                // non-empty launch type.
                if (ClienteOs > 0 && !string.IsNullOrEmpty(TipoLcto))
                {
                    string mensagem = "";

                    var model = new SolicitaEnvioCdtModel()
                    {
                        Empresa = cdt.Empresa,
                        Revenda = cdt.Revenda,
                        Usuario = cdt.Usuario,
                        Cliente = ClienteOs,
                        NroOs = cdt.NroOs.GetValueOrDefault(0),
                        TipoOs = TipoLcto,
                        PerguntaGeraContato = cdt.PerguntaSms
                };

                    // mensagem stays empty unless SolicitaEnvioSMS reports a missing phone, so
                    // MensagemAlerta is set to "" in every other case.
                    SolicitaEnvioSMS(model, ref mensagem, transaction);

                    result.MensagemAlerta = mensagem;
                }
            }

            result.MensagemSucesso = "Registro do início do serviço realizado com sucesso.";

            return result;
        }

        /// <summary>
        /// Does nothing when SMS is not configured for event "I" and this order type, or when
        /// SMSCliente returns false; mensagem is then left as the caller passed it. The same "I"
        /// code is passed to GeraContatoSMS.
        /// </summary>
        public void SolicitaEnvioSMS(SolicitaEnvioCdtModel model, ref string mensagem, IDbTransaction transaction = null)
        {
            int fone_ddi = 0;
            int fone_ddd = 0;
            int fone_fone = 0;

            if (funcoesGerais.SMSConfigurado(model.Empresa, model.Revenda, "I", model.TipoOs, transaction))
            {
                // SMSCliente fills the three phone parts by ref; they start at zero, so a part it
                // does not fill stays zero.
                if (funcoesGerais.SMSCliente(model.Empresa, model.Revenda, model.Cliente, ref fone_ddi, ref fone_ddd, ref fone_fone, transaction))
                {
                    // A zero DDD or number produces a warning instead of a contact; a zero DDI
                    // alone does not block the contact. The order number is sent both as text and
                    // as a number.
                    if (fone_ddd == 0 || fone_fone == 0)
                    {
                        mensagem = "\nCliente não possui DDD ou Celular cadastrado.";
                    }
                    else
                    {
                        funcoesGerais.GeraContatoSMS(model.Empresa, model.Revenda, model.Cliente, model.Usuario,
                                                        fone_ddi, fone_ddd, fone_fone,
                                                        "I",
                                                        model.NroOs.ToString(), true, model.TipoOs,
                                                        model.NroOs, null, null, null, null, model.PerguntaGeraContato, transaction);
                    }
                }
            }
        }
    }
}
