/*
 * Creates CRM campaign contact records and checks campaign follow-up lists.
 * GravarContatoCampanha(model) fills one CacContatoCampanhaModel held by the instance and then
 * runs its steps in order: the questionnaire-answer check, the seller and campaign checks, the
 * origin-based defaults and the per-user daily capacity search. It then inserts the record through
 * CacContatoModulo and returns its number. Later steps read what earlier steps wrote. The campaign
 * lookup may change Origem and DataContato before the defaults and the capacity search use them.
 * The seller steps set _usuario before it is copied into the record.
 */
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Results.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using System.Collections.Generic;
using MelveLin.Veiculo.Modulo;

namespace MelveLin.CRM.Modulo {
    public class CacGravaContatoCampanhaModulo : BaseModulo, ICacCampanhaModulo {
        private readonly CacContatoModulo cacContatoModulo = new CacContatoModulo();
        private readonly FatVendedorModulo fatVendedorModulo = new FatVendedorModulo();
        private readonly CacRespostaModulo cacRespostaModulo = new CacRespostaModulo();
        private readonly CacCampanhaModulo cacCampanhaModulo = new CacCampanhaModulo();
        private readonly UsuariosModulo usuariosModulo = new UsuariosModulo();

        /// <summary>
        /// User who opens the contact and receives it. It is reset to 0 at the start of each save
        /// and set by the seller lookups, with the last lookup to run taking effect.
        /// </summary>
        private int _usuario;
        /// <summary>
        /// The user's contact count on the candidate date and the seller's daily limit, used only
        /// by the capacity search.
        /// </summary>
        private int _lcContatosEncaminhar;
        private int? _nroContatos;
        /// <summary>
        /// Source of the defaults for origin "P". Only the constructor that takes it assigns it.
        /// </summary>
        private readonly IPecParametroModulo _pecParametroModulo;

        private GerCalendario _gerCalendario = new GerCalendario();
        /// <summary>
        /// A single record object reused across saves. Each save overwrites its fields before
        /// inserting it.
        /// </summary>
        private CacContatoCampanhaModel _cacContatoCampanhaModel = new CacContatoCampanhaModel();

        public CacGravaContatoCampanhaModulo(IPecParametroModulo pecParametroModulo) {
            _pecParametroModulo = pecParametroModulo;
        }

        public CacGravaContatoCampanhaModulo() {

        }

        /// <summary>
        /// Handles only entries whose Tipo equals tipo, ignoring case. An entry with Contato 0
        /// first gets a new contact saved for its client and campaign, and Contato takes the
        /// returned number. Every matching entry is then passed to AtualizarContatoCampanha.
        /// </summary>
        public void GravarContatoCampanha(int empresa, int revenda, int usuario, string tipo,
            List<DadosCampanhaAtualizacaoModel> dadosCampanhaAtualizacao) {
            foreach (var campanha in dadosCampanhaAtualizacao) {
                if (campanha.Tipo.Equals(tipo, System.StringComparison.OrdinalIgnoreCase)) {
                    if (campanha.Contato == 0) {
                        // The seller is looked up from the given user for each new contact and
                        // passed on as the contact's seller.
                        int? vendedor = fatVendedorModulo.ObterVendedor(empresa, revenda, usuario);
                        // Only the client, seller and campaign come from the entry. Every other
                        // position carries a fixed value.
                        campanha.Contato = GravarContatoCampanha(new GravaContatoCampanhaModel(empresa, revenda, campanha.Cliente, vendedor, 0,
                            campanha.Campanha, null, null, null, 0, null, -1, -1, 0, 0, 0, 0, null, null, -1, -1, -1));
                    }
                    cacContatoModulo.AtualizarContatoCampanha(empresa, revenda, campanha);
                }
            }
        }

        /// <summary>
        /// Returns the number from InserirContatoCampanha. TipoRevisaoServico and Campanha must
        /// have values, because .Value on a null nullable throws InvalidOperationException.
        /// Situacao, AtivoPassivo and FormaCadastro are written as "A".
        /// </summary>
        public int GravarContatoCampanha(GravaContatoCampanhaModel gravaContatoModel) {
            // Reset so that a user found by an earlier save does not carry over when no seller
            // lookup sets one.
            _usuario = 0;
            _cacContatoCampanhaModel.Empresa = gravaContatoModel.Empresa;
            _cacContatoCampanhaModel.Revenda = gravaContatoModel.Revenda;
            _cacContatoCampanhaModel.Cliente = gravaContatoModel.Cliente;
            _cacContatoCampanhaModel.TipoRevisaoServico = gravaContatoModel.TipoRevisaoServico.Value;
            _cacContatoCampanhaModel.Chassi = gravaContatoModel.Chassi;
            _cacContatoCampanhaModel.Campanha = gravaContatoModel.Campanha.Value;
            _cacContatoCampanhaModel.ContatoReparoPend = gravaContatoModel.ContatoReparoPendente;
            _cacContatoCampanhaModel.EmpresaReparoPend = gravaContatoModel.EmpresaReparoPendente;
            _cacContatoCampanhaModel.RevendaReparoPend = gravaContatoModel.RevendaReparoPendente;
            _cacContatoCampanhaModel.Situacao = "A";
            _cacContatoCampanhaModel.DesContato = gravaContatoModel.Descricao;
            _cacContatoCampanhaModel.AtivoPassivo = "A";
            _cacContatoCampanhaModel.FormaContato = gravaContatoModel.FormaContato;
            _cacContatoCampanhaModel.TipoContato = gravaContatoModel.TipoContato;
            _cacContatoCampanhaModel.SubTipoContato = gravaContatoModel.SubTipoContato;
            _cacContatoCampanhaModel.OrigemTrafego = gravaContatoModel.OrigemTrafego;
            _cacContatoCampanhaModel.AnoAgendamento = gravaContatoModel.AnoAgenda;
            _cacContatoCampanhaModel.MesAgendamento = gravaContatoModel.MesAgenda;
            _cacContatoCampanhaModel.FormaCadastro = "A";
            _cacContatoCampanhaModel.Origem = gravaContatoModel.Origem;
            // Without an initial date, the contact is dated at the current UTC time. The campaign
            // step and the capacity step may move it later.
            _cacContatoCampanhaModel.DataContato = gravaContatoModel.DataInicialContato ?? System.DateTime.UtcNow;

            // Runs only when the period is positive. The save is rejected with status 500 when no
            // answer exists for the client, questionnaire and period.
            if (gravaContatoModel.PeriodoRespostaQues > 0 && !ValidarResposta(gravaContatoModel))
            {
                throw new BeltaroException("Não foi encontrada resposta para o questionário,cliente e período informado.", "", null, 500);
            }

            // A service-review type of 0 lets the seller decide the user and department, and the
            // campaign decide the origin, description and earliest date.
            if (gravaContatoModel.TipoRevisaoServico == 0) {
                ValidarUsuarioDepartamento(gravaContatoModel);
            }

            // Runs after the campaign lookup, because Origem chooses which set of defaults is
            // read.
            PreencherValoresPorOrigem(gravaContatoModel);

            // Runs only for a positive seller and replaces _usuario with that seller's user.
            if (gravaContatoModel.Vendedor > 0) {
                PeencherValoresNroContato(gravaContatoModel);
            }

            // The same user is recorded as opener, forwarded-to and original forwarded-to. The
            // value is 0 when no seller step found a user.
            _cacContatoCampanhaModel.UsuarioEncaminhadoOriginal
                = _cacContatoCampanhaModel.UsuarioEncaminhado
                = _cacContatoCampanhaModel.UsuarioAbriu
                = _usuario;

            return cacContatoModulo.InserirContatoCampanha(_cacContatoCampanhaModel);
        }

        /// <summary>
        /// True when ObterResposta returns a record for the client, questionnaire and period.
        /// </summary>
        private bool ValidarResposta(GravaContatoCampanhaModel gravaContatoModel) {

            var resposta = cacRespostaModulo.ObterResposta(gravaContatoModel.Cliente, gravaContatoModel.QuestionarioResp, gravaContatoModel.PeriodoRespostaQues);

            return resposta is not null;
        }

        /// <summary>
        /// Tries the GetFatMntVendedor record first, whose Usuario string must parse as an integer.
        /// Otherwise it looks up the seller's user and that user's department. A department of 0
        /// throws status 412 naming the login. With no seller user, the department becomes 0 and
        /// _usuario stays 0.
        /// </summary>
        private void ValidarUsuarioDepartamento(GravaContatoCampanhaModel gravaContatoModel) {
            var fatMntVendedor = fatVendedorModulo.GetFatMntVendedor(gravaContatoModel.Empresa, gravaContatoModel.Revenda, gravaContatoModel.Vendedor.Value);

            if (fatMntVendedor != null) {
                _usuario = int.Parse(fatMntVendedor.Usuario);
                _cacContatoCampanhaModel.Departamento = fatMntVendedor.Departamento;
            }
            else {
                var departamento = 0;
                var fatVendedor = fatVendedorModulo.ObterUsuarioVendedor(gravaContatoModel.Empresa, gravaContatoModel.Revenda, gravaContatoModel.Vendedor.Value);
                if (fatVendedor != null) {
                    var usuario = fatVendedor.Usuario.Value;
                    departamento = fatVendedorModulo.ObterDepartamento(gravaContatoModel.Empresa, gravaContatoModel.Revenda,
                        usuario);

                    if (departamento == 0) {
                        var login = usuariosModulo.BuscarLoginUsuario(usuario);
                        throw new BeltaroException($"O vendedor vinculado ao usuário {login.Login} não está cadastrado na revenda {gravaContatoModel.Empresa}.{gravaContatoModel.Revenda}!\r\n  Inclua o cadastro de um vendedor para este usuário para continuar o encaminhamento.", "", null, 412);
                    }

                    _usuario = fatVendedor.Usuario.Value;
                }

                _cacContatoCampanhaModel.Departamento = departamento;
            }

            // A found campaign supplies the origin (its Tipo) and the contact text. Once the
            // current UTC time is past its end date, the save fails with 412. A contact date
            // before the start date is raised to it, so a contact dated five days before the start
            // is saved on the start date.
            var campanha = cacCampanhaModulo.ObterCampanha(gravaContatoModel.Empresa, gravaContatoModel.Campanha.Value);
            if (campanha != null) {
                _cacContatoCampanhaModel.Origem = campanha.Tipo.ToString();
                _cacContatoCampanhaModel.DesContato = campanha.DesCampanha;
                if (System.DateTime.UtcNow > campanha.Dta_Validade_Fim)
                {
                    throw new BeltaroException($"Data de processamento menor que a data final da campanha. Não é possível gravar o contato.", "", null, 412);
                }
                if (_cacContatoCampanhaModel.DataContato < campanha.Dta_Validade_Ini) {
                    _cacContatoCampanhaModel.DataContato = campanha.Dta_Validade_Ini;
                }
            }
        }

        /// <summary>
        /// Picks the default contact form, type, subtype and traffic origin by origin code. P reads
        /// the parts parameters, O and R the workshop parameters, V the vehicle parameters, and C
        /// and G the two CRM parameter sets. Any other code keeps a fresh ParametroGeralModel.
        /// </summary>
        private void PreencherValoresPorOrigem(GravaContatoCampanhaModel gravaContatoModel) {
            var parametroGeral = new ParametroGeralModel();

            switch (_cacContatoCampanhaModel.Origem) {
                case "P": {
                        var padraoNovoContato = _pecParametroModulo.GetParametrosNovoContato(gravaContatoModel.Empresa, gravaContatoModel.Revenda);
                        parametroGeral = ConverterParaParametroGeral(padraoNovoContato.FormaContato, padraoNovoContato.TipoContato, padraoNovoContato.SubtipoContato, padraoNovoContato.OrigemTrafego);
                    }
                    break;

                case "O":
                case "R": {
                        var padraoNovoContato = new OfiParametroModulo().ObterPadroesNovoContatoOficina(gravaContatoModel.Empresa, gravaContatoModel.Revenda);
                        parametroGeral = ConverterParaParametroGeral(padraoNovoContato.FormaContato, padraoNovoContato.TipoContato, padraoNovoContato.SubTipoContato, padraoNovoContato.OrigemTrafego);
                        // Workshop origins also clear the scheduling month and year.
                        _cacContatoCampanhaModel.MesAgendamento = 0;
                        _cacContatoCampanhaModel.AnoAgendamento = 0;
                    }
                    break;

                case "V": {
                        var paramtrosNovoContato = new VeiParametroModulo().GetParametrosNovoContato(gravaContatoModel.Empresa, gravaContatoModel.Revenda);
                        parametroGeral = ConverterParaParametroGeral(paramtrosNovoContato.FormaContato, paramtrosNovoContato.TipoContato, paramtrosNovoContato.SubTipoContato, paramtrosNovoContato.OrigemTrafego);
                    }
                    break;

                case "C": {
                        var parametroNovoContato = new CacParametroModulo().GetParametrosNovoContato(gravaContatoModel.Empresa, gravaContatoModel.Revenda);
                        parametroGeral = ConverterParaParametroGeral(parametroNovoContato.FormaContatoCon, parametroNovoContato.TipoContatoCon, parametroNovoContato.SubTipoContatoCon, parametroNovoContato.OrigemTrafegoCon);
                    }
                    break;

                case "G": {
                        var parametroNovoContato = new CacParametroModulo().GetParametrosNovoContatoSeg(gravaContatoModel.Empresa, gravaContatoModel.Revenda);
                        parametroGeral = ConverterParaParametroGeral(parametroNovoContato.FormaContatoSeg, parametroNovoContato.TipoContatoSeg, parametroNovoContato.SubTipoContatoSeg, parametroNovoContato.OrigemTrafegoSeg);
                    }
                    break;
            }

            // Replaces only the fields the caller left at their sentinel values: FormaContato and
            // OrigemTrafego at 0, TipoContato and SubTipoContato at -1. A caller FormaContato of 5
            // is kept.
            if (parametroGeral != null) {
                if (gravaContatoModel.FormaContato == 0) {
                    _cacContatoCampanhaModel.FormaContato = parametroGeral.FormaContato;
                }

                if (gravaContatoModel.TipoContato == -1) {
                    _cacContatoCampanhaModel.TipoContato = parametroGeral.TipoContato;
                }

                if (gravaContatoModel.SubTipoContato == -1) {
                    _cacContatoCampanhaModel.SubTipoContato = parametroGeral.SubTipoContato;
                }

                if (gravaContatoModel.OrigemTrafego == 0) {
                    _cacContatoCampanhaModel.OrigemTrafego = parametroGeral.OrigemTrafego;
                }
            }
        }

        private ParametroGeralModel ConverterParaParametroGeral(int? formaContato, long? tipoContato, long? subTipoContato, int? origemTrafego) {
            return new ParametroGeralModel {
                FormaContato = formaContato,
                TipoContato = tipoContato,
                SubTipoContato = subTipoContato,
                OrigemTrafego = origemTrafego
            };
        }

        private void PeencherValoresNroContato(GravaContatoCampanhaModel gravaContatoModel) {
            // Reads the seller's user and daily contact limit. Usuario must have a value. The
            // first count uses the contact date and origin as they stand after the earlier steps.
            var fatCliente = fatVendedorModulo.ObterUsuarioENroContatosPorVendedor(gravaContatoModel.Empresa, gravaContatoModel.Revenda, gravaContatoModel.Vendedor.Value);

            _usuario = fatCliente.Usuario.Value;
            _nroContatos = fatCliente.NroContatos;
            _lcContatosEncaminhar = cacContatoModulo.BuscaQtdContatosAtendimentoCliente(_usuario, _cacContatoCampanhaModel.DataContato, gravaContatoModel.Empresa, gravaContatoModel.Revenda, _cacContatoCampanhaModel.Origem);

            // A null or zero limit skips the search, so the contact keeps its date and no capacity
            // cap applies. A starting date whose count is still below the limit is kept as well.
            if (_nroContatos > 0 && _lcContatosEncaminhar >= _nroContatos) {
                // The loop advances one business day at a time and repeats until the user's count
                // for that day is below the vendor's limit. With a limit of 3 and counts 3, 3, 1 on
                // the next three business days, the contact lands on the third.
                do {
                    _cacContatoCampanhaModel.DataContato = _gerCalendario.BuscaProximoDiaUtil(_cacContatoCampanhaModel.DataContato, gravaContatoModel.Empresa, gravaContatoModel.Revenda);
                    _lcContatosEncaminhar = cacContatoModulo.BuscaQtdContatosAtendimentoCliente(_usuario, _cacContatoCampanhaModel.DataContato, gravaContatoModel.Empresa, gravaContatoModel.Revenda, _cacContatoCampanhaModel.Origem);
                } while (_lcContatosEncaminhar >= _nroContatos);
            }
        }

        /// <summary>
        /// Returns true at the first entry of the given type, matched ignoring case, that has both
        /// Recebeu and NaoRecebeu null or empty. An empty list, or no such entry, gives false.
        /// </summary>
        public bool PossuiCampanhaRespondida(List<DadosCampanhaAtualizacaoModel> dadosCampanhaAtualizacao, string tipoCampanha) {
            var retorno = false;
            foreach (var campanha in dadosCampanhaAtualizacao) {
                retorno = string.IsNullOrEmpty(campanha.Recebeu) && string.IsNullOrEmpty(campanha.NaoRecebeu) &&
                          campanha.Tipo.Equals(tipoCampanha, System.StringComparison.OrdinalIgnoreCase);
                if (retorno) {
                    break;
                }
            }

            return retorno;
        }
    }
}
