/*
 * Opens a workshop service visit. It first settles the customer, then sets origin, department,
 * price policy and seller in one of two ways: when ValidarParamAutoshop is true they come from the
 * workshop parameters and the user's seller record, and otherwise each request field is checked in
 * turn and the first failure throws. Both paths then check that the department belongs to the
 * workshop, complete the contact data from workshop defaults, and pick a service type. After that
 * the method creates the CRM contact, builds and inserts the OfiAtendimento that refers to it, and
 * can add a first service request. The request object is changed along the way: DescSolicitacao
 * and DadosContato may be overwritten.
 */
namespace MelveLin.Application.Oficina.Modulo;
using System;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Models.CRM;
public partial class AtendimentoOficinaModulo : BaseModulo, IAtendimentoOficinaModulo {
    // Métodos
    public OfiAtendimento AbrirAtendimento(AbrirAtendimentoCompletoRequest request, int? cliente, char incluirServicoDefault, bool ValidarParamAutoshop, string tipoDoAtendimento = "E", bool usaClienteRequest = false) {
        // These three values are copied once and used for every lookup below. marca is read up
        // front because the service-type choice near the end compares it with "NISS".
        int empresa = request.Empresa, revenda = request.Revenda, usuario = request.Usuario;
        string marca = gerRevendaModulo.ObterMarca(empresa, revenda);
        // "A" is the situation given to the new CRM contact. The visit itself is stored with
        // Situacao = 0.
        string situacao = "A";

        // The Autoshop parameter check comes first, before the customer is resolved and before any
        // other lookup or write in this method.
        if (ValidarParamAutoshop) {
            ofiParametroModulo.ValidarParametrosConfiguracaoAutoshop(empresa, revenda, usuario);
        }

        // The customer is chosen in this order: the cliente argument, then request.Cliente when
        // usaClienteRequest is true and the value is non-zero, then the revenda's
        // unidentified-customer parameter. For example, cliente = null, usaClienteRequest = true
        // and request.Cliente = 0 falls through to the parameter.
        if (!cliente.HasValue) {
            if (usaClienteRequest && request.Cliente != 0) {
                cliente = request.Cliente;
            } else {
                cliente = cacParametroModulo.ObterClienteNaoIdentificado(request.Empresa, request.Revenda);
            }
        }

        // The unidentified-customer lookup can still give no value. From here on, cliente.Value is
        // used without further checks.
        if (!cliente.HasValue) {
            throw new BeltaroParametrosRequestInvalidos("Parâmetros Inválidos, Cliente não identificado");
        }

        string origem;
        int departamento, politicaPreco;
        int? vendedor;

        // In Autoshop mode the request's Origem, Departamento, PoliticaPreco and Vendedor are
        // ignored. Origin is fixed to "O", department and seller come from the user's seller
        // record, and the price policy is POLITICA_PADRAO from OFI_PARAMETRO for this empresa and
        // revenda.
        if (ValidarParamAutoshop) {
            origem = "O";
            departamento = fatVendedorModulo.ObterDepartamento(request.Empresa, request.Revenda, usuario);

            politicaPreco = DbContext.ObterScalar<int>("select POLITICA_PADRAO from OFI_PARAMETRO where EMPRESA = :empresa and REVENDA = :revenda", new { empresa = empresa, revenda = revenda });

            vendedor = fatVendedorModulo.ObterVendedor(request.Empresa, request.Revenda, usuario);

            // A user with no seller record cannot open an Autoshop visit. The exception carries
            // 412 as its third argument.
            if (!vendedor.HasValue) {
                throw new BeltaroException($"[Erro 2031] Usuário [{request.Usuario}] não está cadastrado como Vendedor na empresa [{request.Empresa}] e revenda [{request.Revenda}]. O cadastro deve ser feito em Faturamento > Cadastros > Vendedores > Cadastro Vendedores.", null, 412);
            }
        } else {
            // Without Autoshop, every value comes from the request and the checks run strictly in
            // order, so only the first problem is reported. The four accepted origins are the same
            // four cases handled by the switch further down.
            if (request.Origem != 'O' && request.Origem != 'P' && request.Origem != 'V' && request.Origem != 'L') { throw new BeltaroParametrosRequestInvalidos("Origem não informada"); }

            if (string.IsNullOrEmpty(request.Chassi)) { throw new BeltaroParametrosRequestInvalidos("Chassi não informado"); }

            // The chassis must already have a Ficha de Seguimento record. The odometer check
            // further down reads the last OS for this same chassis.
            if (!ofiFichaSeguimentoModulo.ExisteRegistro(request.Chassi)) { throw new BeltaroParametrosRequestInvalidos("Chassi não cadastrado na Ficha de Seguimento"); }

            if (!request.AnoFabricacao.HasValue) { throw new BeltaroParametrosRequestInvalidos("Ano de Fabricação não informado"); }

            if (!request.AnoModelo.HasValue) { throw new BeltaroParametrosRequestInvalidos("Ano do Modelo não informado"); }

            if (string.IsNullOrEmpty(request.Modelo)) { throw new BeltaroParametrosRequestInvalidos("Modelo não informado"); }

            // The model is looked up by empresa and Modelo only, not by revenda. A model counts as
            // registered when its description is non-empty.
            if (string.IsNullOrEmpty(veiModeloModulo.ObterDescricaoModelo(request.Empresa, request.Modelo))) { throw new BeltaroParametrosRequestInvalidos("Modelo não cadastrado nessa empresa"); }

            if (!request.Departamento.HasValue) { throw new BeltaroParametrosRequestInvalidos("Departamento não informado"); }

            // The two franchise departments and the debit department are optional. Each one is
            // checked against gerDepartamentoModulo only when it has a value.
            if (request.DepartamentoFranquiaPecas.HasValue)
                if (!gerDepartamentoModulo.VerificaBanco(request.Empresa, request.Revenda, request.DepartamentoFranquiaPecas.Value)) { throw new BeltaroParametrosRequestInvalidos("Departamento inválido para débito da franquia de peças"); }

            if (request.DepartamentoFranquiaOficina.HasValue)
                if (!gerDepartamentoModulo.VerificaBanco(request.Empresa, request.Revenda, request.DepartamentoFranquiaOficina.Value)) { throw new BeltaroParametrosRequestInvalidos("Departamento inválido para débito da franquia de serviços"); }

            if (request.DepartamentoDebito.HasValue) {
                if (gerDepartamentoModulo.VerificaBanco(request.Empresa, request.Revenda, request.DepartamentoDebito.Value) == false) { throw new BeltaroParametrosRequestInvalidos("Departamento inválido para débito de serviço interno"); }
            }

            if (!request.PoliticaPreco.HasValue) { throw new BeltaroParametrosRequestInvalidos("Política de preço não informada"); }

            if (ofiPoliticaPrecoModulo.VerificaBanco(request.Empresa, request.Revenda, request.PoliticaPreco.Value) == false) { throw new BeltaroParametrosRequestInvalidos("Política de preço não cadastrada"); }

            if (!request.Vendedor.HasValue) { throw new BeltaroParametrosRequestInvalidos("Vendedor não informado"); }

            // The seller must exist for this empresa and revenda and must have Ativo = 'S'. Any
            // other flag value is rejected.
            var vendedorResult = fatVendedorModulo.GetFatMntVendedor(request.Empresa, request.Revenda, request.Vendedor.Value);

            if (vendedorResult == null) { throw new BeltaroParametrosRequestInvalidos("Vendedor não cadastrado"); }

            if (vendedorResult.Ativo != 'S') { throw new BeltaroParametrosRequestInvalidos("Vendedor não está ativo"); }

            if (request.Mecanico.HasValue) {
                if (ofiMecanicoModulo.ExisteRegistro(request.Empresa, request.Revenda, request.Mecanico.Value) == false) { throw new BeltaroParametrosRequestInvalidos("Mecânico não cadastrado"); }
            }

            // All four billing and invoice customers must be given, and each must resolve to a
            // non-empty name through ObterClienteNome.
            if (!request.ClienteEmissaoNf.HasValue) { throw new BeltaroParametrosRequestInvalidos("Cliente para emissão da nota fiscal não informado"); }
            if (string.IsNullOrEmpty(fatClienteModulo.ObterClienteNome(request.ClienteEmissaoNf.Value))) { throw new BeltaroParametrosRequestInvalidos("Cliente para emissão da nota fiscal não cadastrado"); }

            if (!request.ClienteEmissaoNfS.HasValue) { throw new BeltaroParametrosRequestInvalidos("Cliente para emissão da nota fiscal de serviço não informado"); }
            if (string.IsNullOrEmpty(fatClienteModulo.ObterClienteNome(request.ClienteEmissaoNfS.Value))) { throw new BeltaroParametrosRequestInvalidos("Cliente para emissão da nota fiscal de serviço não cadastrado"); }

            if (!request.ClienteFaturamento.HasValue) { throw new BeltaroParametrosRequestInvalidos("Cliente para faturamento não informado"); }
            if (string.IsNullOrEmpty(fatClienteModulo.ObterClienteNome(request.ClienteFaturamento.Value))) { throw new BeltaroParametrosRequestInvalidos("Cliente para faturamento não cadastrado"); }

            if (!request.ClienteFaturamentoS.HasValue) { throw new BeltaroParametrosRequestInvalidos("Cliente para faturamento de serviço não informado"); }
            if (string.IsNullOrEmpty(fatClienteModulo.ObterClienteNome(request.ClienteFaturamentoS.Value))) { throw new BeltaroParametrosRequestInvalidos("Cliente para faturamento de serviço não cadastrado"); }

            // Driver and insurer are optional, but when given they must resolve to a registered
            // name in the same way as the billing customers.
            if (request.ClienteCondutor.HasValue) { if (string.IsNullOrEmpty(fatClienteModulo.ObterClienteNome(request.ClienteCondutor.Value))) { throw new BeltaroParametrosRequestInvalidos("Cliente condutor não cadastrado"); }; }

            if (request.Seguradora.HasValue) { if (string.IsNullOrEmpty(fatClienteModulo.ObterClienteNome(request.Seguradora.Value))) { throw new BeltaroParametrosRequestInvalidos("Seguradora não cadastrada"); }; }

            // Insurer and franchise value must be given together or both left out. Either one
            // alone is rejected.
            if (request.Seguradora.HasValue) { if (!request.ValFranquia.HasValue) { throw new BeltaroParametrosRequestInvalidos("Seguradora informada mas sem valor da franquia"); } }
            if (!request.Seguradora.HasValue) { if (request.ValFranquia.HasValue) { throw new BeltaroParametrosRequestInvalidos("Valor da Franquia informado mas sem seguradora"); } }

            // A null result means there is no earlier OS for the chassis, so both odometer checks
            // are skipped. Each check also runs only when the request has that field. For example,
            // a last OS at Km 50000 with a request of 48000 throws.
            KmUltimaOS kmUltimaOS = ofiFichaSeguimentoModulo.ObterKMUltimaOS(request.Empresa, request.Chassi);

            if (kmUltimaOS != null) {
                if (request.NroVirada.HasValue && request.NroVirada < kmUltimaOS.NroVirada) {
                    throw new BeltaroParametrosRequestInvalidos("Quilometragem inferior a última O.S. aberta");
                }

                if (request.Kilometragem.HasValue && request.Kilometragem < kmUltimaOS.Km) {
                    throw new BeltaroParametrosRequestInvalidos("Quilometragem inferior a última O.S. aberta");
                }
            }

            // origem becomes a one-character string. It is turned back into a char with origem[0]
            // when the visit is built.
            origem = request.Origem.ToString();
            departamento = request.Departamento.Value;
            politicaPreco = request.PoliticaPreco.Value;

            vendedor = request.Vendedor.Value;

            // Any DescSolicitacao sent by the caller is replaced by a fixed text for the origin.
            // The default case is never reached, because Origem has already been limited to these
            // four values. This text is used for both the contact and the optional first request.
            switch ((char)request.Origem) {
                case 'O':
                    request.DescSolicitacao = "ATENDIMENTO NA OFICINA";
                    break;

                case 'V':
                    request.DescSolicitacao = "ATENDIMENTO VEICULO";
                    break;

                case 'P':
                    request.DescSolicitacao = "ATENDIMENTO BALCAO";
                    break;

                case 'L':
                    request.DescSolicitacao = "NF DESCRICAO LIVRE";
                    break;

                default:
                    break;
            }
        }

        // This check covers both paths. The department must exist and have Identificacao "O",
        // whether it came from the seller record or from the request.
        var departmento = gerDepartamentoModulo.GetGerDepartamento(empresa, revenda, departamento);
        if (departmento == null || departmento.Identificacao != "O") {
            throw new BeltaroParametrosRequestInvalidos("Departamento não pertence a oficina.");
        }

        // Workshop defaults are loaded for both branches below; q may be null, and both
        // branches guard against that.
        var q = ofiParametroModulo.ObterPadroesNovoContatoOficina(empresa, revenda, null);

        // This branch is entered when any contact field is present; the inner fill-in and checks
        // complete or reject the caller's contact data.
        if (request.DadosContato != null && (request.DadosContato.FormaContato.HasValue || request.DadosContato.TipoContato.HasValue || request.DadosContato.SubTipoContato.HasValue || request.DadosContato.OrigemTrafego.HasValue)) {
            // An unset TeleVendas flag is treated as false and gets the full validation.
            if (request.TeleVendas == true) {
                // In tele-sales, a missing OrigemTrafego is filled from the defaults only when the
                // default is greater than zero. With q null the comparison is false, so nothing is
                // filled. OrigemTrafego may therefore stay null here, while the other three fields
                // are required.
                if (!request.DadosContato.OrigemTrafego.HasValue && q?.OrigemTrafego > 0) {
                    request.DadosContato.OrigemTrafego = q.OrigemTrafego;
                }
                if (!request.DadosContato.FormaContato.HasValue || !request.DadosContato.TipoContato.HasValue || !request.DadosContato.SubTipoContato.HasValue) {
                    throw new BeltaroParametrosRequestInvalidos("Preencha os campos (Forma de Contato, Tipo de Tráfego e Subtipo de Tráfego) no Atendimento.");
                }
            }
            else {
                // Outside tele-sales, all four contact fields must come from the caller. Defaults
                // are never used to fill gaps in this path.
                if (!request.DadosContato.FormaContato.HasValue || !request.DadosContato.OrigemTrafego.HasValue || !request.DadosContato.TipoContato.HasValue || !request.DadosContato.SubTipoContato.HasValue) {
                    throw new BeltaroParametrosRequestInvalidos("Preencha os campos (Forma de Contato, Origem de Tráfego, Tipo de Tráfego e Subtipo de Tráfego) no Atendimento.");
                }
            }
        } else if( q != null && q.FormaContato.HasValue && q.TipoContato.HasValue && q.SubTipoContato.HasValue) {
            // When the caller sends no contact field, the workshop defaults are used, but only if
            // their three required fields are all set. OrigemTrafego is copied even when it is
            // null.
            request.DadosContato = new CacDadosContatoModel { 
                FormaContato = q.FormaContato,
                TipoContato = q.TipoContato,
                SubTipoContato = q.SubTipoContato,
                OrigemTrafego = q.OrigemTrafego
            };
        } else {
            // Reached when the caller gave no contact data and the defaults are missing or
            // incomplete.
            throw new BeltaroParametrosRequestInvalidos("Preencha os campos (Forma de Contato, Origem de Tráfego, Tipo de Tráfego e Subtipo de Tráfego) na manutenção de parâmetros de Oficina.");
        }
        // The empty model is always replaced by one of the two lookups below.
        var tipoServico = new OfiTipoServicoModel();
        if (ValidarParamAutoshop) {
            // Autoshop visits take their service type from the workshop parameter
            // TipoServicoAutoshop, which must be set.
            if (q.TipoServicoAutoshop == null) {
                throw new BeltaroParametrosRequestInvalidos("Preencha o campo (Tipo de Serviço Autoshop) na manutenção de parâmetros de Oficina.");
            }

            tipoServico = ofiTipoServicoModulo.GetOfiTipoServico(request.Empresa, request.Revenda, q.TipoServicoAutoshop);
        } else {
            // Only Drabetix ("NISS") dealerships require the Service Book type; others pass a
            // possibly null type to the lookup.
            if (marca == "NISS" && request.TipoServicoSB == null) {
                throw new BeltaroParametrosRequestInvalidos("Preencha o campo (Tipo de Serviço Service Book) na manutenção de parâmetros da Drabetix.");
            }

            // Outside Autoshop, the service type comes from request.TipoServicoSB.
            tipoServico = ofiTipoServicoModulo.GetOfiTipoServico(request.Empresa, request.Revenda, request.TipoServicoSB);
        }
        // The default visit transaction for this revenda is passed to the new contact.
        var transacao = RetornarTransacaoPadraoAtendimento(request.Empresa, request.Revenda);

        // Every path that reaches this point has DadosContato with FormaContato, TipoContato and
        // SubTipoContato set, so the .Value reads hold. OrigemTrafego is passed as a nullable. The
        // contact is created before the visit because the visit stores the contact's key in
        // Contato.
        var contato = cacContatoModulo.NovoContato(situacao, request.DescSolicitacao, "P", origem, departamento, request.DadosContato.TipoContato.Value, request.DadosContato.SubTipoContato.Value,
            request.Usuario, request.Usuario, cliente.Value, request.DadosContato.FormaContato.Value, request.DadosContato.OrigemTrafego, request.Empresa, request.Revenda, transacao: transacao);
      
        // The visit starts with Situacao 0, external service "S", internal and warranty service
        // "N", and the origin as a char. All four invoice and billing customer fields take the
        // resolved cliente. The remaining fields are copied straight from the request.
        var ofiAtendimento = new OfiAtendimento {
            Empresa = request.Empresa,
            Revenda = request.Revenda,
            Contato = contato,
            Origem = origem[0],
            Situacao = 0,
            Usuario = request.Usuario,
            VendedorAgendado = request.VendedorAgendado,
            BrirazoSolicitacao = 1,
            PoliticaPreco = politicaPreco,
            Departamento = departamento,
            ClienteEmissaoNf = cliente.Value,
            ClienteEmissaoNfS = cliente.Value,
            ClienteFaturamento = cliente.Value,
            ClienteFaturamentoS = cliente.Value,
            ServicoExterno = "S",
            ServicoInterno = "N",
            ServicoGarantia = "N",
            Vendedor = vendedor,
            DtaAgendamento = request.DtaAgendamento,
            Modelo = request.Modelo,
            Placa = request.Placa,
            Chassi = request.Chassi,
            AnoFabricacao = request.AnoFabricacao,
            Kilometragem = request.Kilometragem,
            Observacao = request.Observacao,
            IdAgendamentoSB = request.IdAgendamentoSB,
            Seguradora = request.Seguradora,
            AnoModelo = request.AnoModelo,
            CodFrota = request.CodFrota,
            NroVirada = request.NroVirada,
            DtaPrevista = request.DtaPrevista,
            Condutor = request.Condutor,
            Destino = request.Destino,
            Procedencia = request.Procedencia,
            ValFranquia = request.ValFranquia,
            TipoAtendimento = request.TipoAtendimento,
            Localizacao = request.Localizacao,
            Mecanico = request.Mecanico,
            NomeContato = request.NomeContato,
            Regiao = request.Regiao,
            MaquinaParada = request.MaquinaParada,
            LavarCarro = request.LavarCarro,
            LevaPecasSubst = request.LevaPecasSubst,
            ClienteAguarda = request.ClienteAguarda,
            SgPadrao = request.SgPadrao,
            DepartamentoDebito = request.DepartamentoDebito,
            RevendaDebito = request.RevendaDebito,
            TipoTransacaoInt = request.TipoTransacaoInt,
            TipoTransacaoExt = request.TipoTransacaoExt,
            TipoTransacaoGar = request.TipoTransacaoGar,
            ClienteCondutor = request.ClienteCondutor,
            CodRelacProprietario = request.CodRelacProprietario,
            PrecisaTesteRodagem = request.PrecisaTesteRodagem,
            DepartamentoFranquiaPecas = request.DepartamentoFranquiaPecas,
            DepartamentoFranquiaOficina = request.DepartamentoFranquiaOficina,
            ColaboracaoVenda = request.ColaboracaoVenda,
            OficDedicadaAtendCampo = request.OficDedicadaAtendCampo,
            DtaValidade = request.DtaValidade,
            AgendamentoInspecao = request.AgendamentoInspecao,
            VeiculoRebocado = request.VeiculoRebocado,
            MunServExt = request.MunServExt,
            TipoLogradouroLocalServico = request.TipoLogradouroLocalServico,
            LogradouroLocalServico = request.LogradouroLocalServico,
            NroLocalServico = request.NroLocalServico,
            ComplementoLocalServico = request.ComplementoLocalServico,
            BairroLocalServico = request.BairroLocalServico,
            MunicipioLocalServico = request.MunicipioLocalServico,
            UfLocalServico = request.UfLocalServico,
            CepLocalServico = request.CepLocalServico
        };

        // The Autoshop attendance type is applied to the object before it is inserted.
        // tipoDoAtendimento defaults to "E".
        if (ValidarParamAutoshop) {
            InserirTipoAtendimentoAutoshop(ofiAtendimento, tipoDoAtendimento);
        }

        // The visit is inserted only after all checks have passed and the contact exists, so a
        // failed check above never leaves a visit row behind.
        ofiAtendimentoModulo.InserirOfiAtendimento(ofiAtendimento);

        // The default request takes number 1, matching BrirazoSolicitacao = 1 on the visit.
        // TipoServicoOS[0] assumes a non-empty code and a service type found by the lookup.
        if (incluirServicoDefault == 'S') {
            // The first request is tied to the visit through the same Empresa, Revenda and
            // Contato. Its description is the DescSolicitacao left on the request, and DtaInclusao
            // uses the local server time.
            ofiSolicitacaoModulo.CriaRegistroOfiSolicitacao(new OfiSolicitacaoModel {
                Empresa = ofiAtendimento.Empresa,
                Revenda = ofiAtendimento.Revenda,
                Contato = ofiAtendimento.Contato,
                NroSolicitacao = 1,
                DesSolicitacao = request.DescSolicitacao,
                Situacao = 0,
                BrirazoPeca = 1,
                ProximoServico = 1,
                TipoServico = tipoServico.TipoServico,
                TipoServicoOs = tipoServico.TipoServicoOS[0],
                DtaInclusao = DateTime.Now
            });
        }

        // The object returned is the same instance that was passed to InserirOfiAtendimento and,
        // in Autoshop mode, to InserirTipoAtendimentoAutoshop.
        return ofiAtendimento;
    }
}
