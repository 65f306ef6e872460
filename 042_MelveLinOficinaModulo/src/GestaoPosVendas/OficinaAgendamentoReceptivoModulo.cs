/*
 * Finds customers for an inbound scheduling screen and records an inbound phone contact in the
 * CRM. ConsultaReceptivo first turns a chassis or plate into one customer code and one chassis, or
 * returns a vehicle list for the user to choose from. It then builds one SQL query over
 * FAT_CLIENTE from whichever filters were filled in, and adds last-maintenance and request columns
 * when a single chassis was found. RegistrarContatoTelefonico checks the user's department and the
 * CRM parameters, creates a contact, and then creates a providence tied to that contact's sequence
 * number.
 */
using System.Linq;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Models.Oficina.GestaoPosVendas;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Modulos;

namespace MelveLin.Oficina.Modulo.GestaoPosVendas
{
    public class OficinaAgendamentoReceptivoModulo : BaseModulo
    {
        /// <summary>
        /// Returns fixed help text; it matches ConsultaReceptivo, which adds the maintenance and
        /// request columns only when a chassis was found through the chassis or plate search.
        /// </summary>
        public string BotaoAjuda() =>
            "Os campos <Última Manutenção> e <Solicitação>, apresentarão dados somente se a busca for realizada a partir de um chassi ou placa de veículo.";

        /// <summary>
        /// Either returns early with AtivaSelecaoVeiculos and ListaVeiculos set for the user to
        /// pick a vehicle, or fills ConsultaReceptivo with matching customers; it throws
        /// BeltaroException when no filter is given or a vehicle search finds nothing.
        /// </summary>
        public ConsultaReceptivoResult ConsultaReceptivo(ConsultaReceptivoRequest model)
        {
            // These SQL fragments stay empty unless their filter is present, so they can be
            // dropped into the final query templates as they are.
            var join1 = "";
            var join2 = "";
            var whereUni = "";
            var whereUni2 = "";
            var whereUni3 = "";
            var whereCpf = "";
            var whereCnpj = "";
            var selectChassi = "";
            var chassiLocalizado = "";
            var ativaMsgAviso = false;
            var consultaResult = new ConsultaReceptivoResult();

            // At least one search field must be filled; otherwise the query would have only the
            // always-true where clause and return every customer.
            if (model.CpfCnpj == null && string.IsNullOrEmpty(model.Nome) && string.IsNullOrEmpty(model.Email) &&
                !model.Codigo.HasValue && !model.Contato.HasValue && string.IsNullOrEmpty(model.Chassi) &&
                string.IsNullOrEmpty(model.Placa) && !model.Telefone.HasValue)
            {
                throw new BeltaroException("Para realizar a pesquisa, preencha um dos campos disponíveis.");
            }

            // The vehicle search runs first so that its result can set model.Codigo and
            // chassiLocalizado, which the customer query below then uses.
            if (!string.IsNullOrEmpty(model.Placa) || !string.IsNullOrEmpty(model.Chassi))
            {
                const string comandoPesquisarChassi = @"select 
                                     OFP.CLIENTE as Cliente, 
                                     FC.NOME as Nome, 
                                     OFS.CHASSI as Chassi, 
                                     OFS.PLACA as Placa, 
                                     OFP.PROPRIETARIO_ATUAL as ProprietarioAtual 
                                from OFI_FICHA_PROPRIETARIO OFP, 
                                     OFI_FICHA_SEGUIMENTO OFS, 
                                     FAT_CLIENTE FC 
                                where OFP.CHASSI = OFS.CHASSI 
                                  and OFP.CLIENTE = FC.CLIENTE";

                var responseChassi = comandoPesquisarChassi;

                if (!string.IsNullOrEmpty(model.Chassi))
                {
                    responseChassi += " and OFS.CHASSI like :ChassiPesquisa ";
                }

                if (!string.IsNullOrEmpty(model.Placa))
                {
                    responseChassi += " and OFS.PLACA like :PlacaPesquisa ";
                }

                responseChassi += " order by FC.NOME, OFS.PLACA ";

                // Both patterns are always sent, even when only one is used in the SQL; chassis
                // and plate match anywhere in the value, so plate "ABC" becomes "%ABC%".
                var parametrosChassi = new
                {
                    ChassiPesquisa = "%" + model.Chassi + "%",
                    PlacaPesquisa = "%" + model.Placa + "%"
                };

                var listaVeiculos = DbContext.ObterLista<SelecaoVeiculos>(responseChassi, parametrosChassi);

                if (listaVeiculos.Any())
                {
                    // Current owners are rows with ProprietarioAtual 'S'. If there are none, every
                    // row is kept and ativaMsgAviso stays false, which triggers the warning
                    // message.
                    var listaVeiculosProprietarioAtual = listaVeiculos
                        .Where(x => x.ProprietarioAtual == 'S')
                        .ToList();

                    if (!listaVeiculosProprietarioAtual.Any())
                    {
                        listaVeiculosProprietarioAtual = listaVeiculos;
                    }
                    else
                    {
                        ativaMsgAviso = true;
                    }

                    if (!ativaMsgAviso)
                    {
                        consultaResult.MensagemAviso = "Veículo não possui proprietário atual definido";
                    }

                    // Example: three rows, two marked 'S', returns those two for selection. Three
                    // rows, none marked 'S', returns all three with the warning.
                    if (listaVeiculosProprietarioAtual.Count > 1)
                    {
                        consultaResult.AtivaSelecaoVeiculos = true;
                        consultaResult.ListaVeiculos = listaVeiculosProprietarioAtual;
                        return consultaResult;
                    }

                    // Without a current owner, even a single vehicle is returned for selection
                    // rather than used directly, so the chassis and customer are resolved only
                    // when exactly one current-owner row exists.
                    if (!ativaMsgAviso)
                    {
                        consultaResult.AtivaSelecaoVeiculos = true;
                        consultaResult.ListaVeiculos = listaVeiculosProprietarioAtual;

                        return consultaResult;
                    }

                    // The chassis feeds the maintenance subqueries, and the customer code becomes
                    // a filter on FC.CLIENTE further down.
                    chassiLocalizado = listaVeiculosProprietarioAtual[0].Chassi;
                    model.Codigo = listaVeiculosProprietarioAtual[0].Cliente;
                }
                else
                {
                    chassiLocalizado = null;
                }

                // This fallback runs only when a plate was given and the owner search produced no
                // chassis. It looks for active contacts whose attendance has this exact plate (no
                // wildcards) and no chassis, within the request's Empresa and Revenda.
                if (!string.IsNullOrEmpty(model.Placa) && string.IsNullOrEmpty(chassiLocalizado))
                {
                    const string comandoPesquisaPlaca = @"select distinct CC.CLIENTE, FC.NOME, OA.PLACA, OA.CHASSI 
                                  from OFI_ATENDIMENTO OA, CAC_CONTATO CC, FAT_CLIENTE FC 
                                 where OA.EMPRESA = CC.EMPRESA 
                                   and OA.REVENDA = CC.REVENDA 
                                   and OA.CONTATO = CC.CONTATO 
                                   and CC.CLIENTE = FC.CLIENTE 
                                   and OA.EMPRESA = :Empresa
                                   and OA.REVENDA = :Revenda
                                   and OA.PLACA = :Placa
                                   and CC.SITUACAO = 'A'
                                   and OA.CHASSI is null 
                                  order by FC.NOME, OA.PLACA ";

                    // The model itself is the parameter object, so :Empresa, :Revenda and :Placa
                    // bind to its properties of the same names.
                    listaVeiculos = DbContext.ObterLista<SelecaoVeiculos>(comandoPesquisaPlaca, model);

                    if (listaVeiculos.Any())
                    {
                        if (listaVeiculos.Count > 1)
                        {
                            consultaResult.AtivaSelecaoVeiculos = true;
                            consultaResult.ListaVeiculos = listaVeiculos;
                            return consultaResult;
                        }

                        // With exactly one row, that contact's customer becomes the filter; more
                        // than one row was already returned above for selection.
                        model.Codigo = listaVeiculos[0].Cliente;
                        if (!string.IsNullOrEmpty(listaVeiculos[0].Chassi))
                        {
                            chassiLocalizado = listaVeiculos[0].Chassi;
                        }

                    }
                    else
                    {
                        throw new BeltaroException("Nenhum cliente encontrado com os parâmetros informados.");
                    }
                }
                else if (string.IsNullOrEmpty(chassiLocalizado))
                {
                    throw new BeltaroException("Nenhum cliente encontrado com os parâmetros informados.");
                }
            }

            // Phone and CPF/CNPJ filters need the person tables. Filling join1 also switches the
            // final query to the union form below.
            if (model.Telefone.HasValue || model.CpfCnpj != null)
            {
                join1 = @" left join FAT_PESSOA_FISICA FPI 
                                on (FC.CLIENTE = FPI.CLIENTE) ";

                join2 = @" left join FAT_PESSOA_JURIDICA FPJ 
                                on (FC.CLIENTE = FPJ.CLIENTE) ";

            }

            if (!string.IsNullOrEmpty(model.Nome))
            {
                whereUni = " and FC.NOME like :NomePesquisa ";
            }

            if (model.Codigo.HasValue)
            {
                whereUni += " and FC.CLIENTE = :Codigo ";
            }

            if (model.Contato.HasValue)
            {
                const string comandoClienteContato = @"select CLIENTE 
                              from CAC_CONTATO 
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and CONTATO = :Contato ";

                // The contact's customer is looked up first and its number is written straight
                // into the SQL. If no contact is found, the text becomes "FC.CLIENTE = null",
                // which matches no row in SQL.
                whereUni += " and FC.CLIENTE = " + (DbContext.ExecuteScalar<long?>(comandoClienteContato, model)?.ToString() ?? "null") + " ";
            }

            if (!string.IsNullOrEmpty(model.Email))
            {
                // The line break and spaces are only layout inside the SQL text; both e-mail
                // columns share the same prefix pattern.
                whereUni += " and (FC.E_MAIL_CASA like :EmailPesquisa" +
                            "\n                              or FC.E_MAIL_TRABALHO like :EmailPesquisa)";
            }

            // The two phone clauses differ only in their last column. whereUni2 uses the
            // natural-person commercial phone (FPI), and whereUni3 uses the legal-entity column
            // (FPJ), matching the join each union branch has.
            if (model.Telefone.HasValue)
            {
                whereUni2 = @" and (FC.TELEFONE  = :Telefone
                    or FC.CELULAR = :Telefone
                    or FC.FAX = :Telefone
                    or FPI.TELEFONE_COMERCIAL = :Telefone) ";

                whereUni3 = @" and (FC.TELEFONE  = :Telefone
                    or FC.CELULAR = :Telefone
                    or FC.FAX = :Telefone
                    or FPJ.TELEFONE_LOCADOR = :Telefone) ";
            }

            // A document number is matched as CPF in the natural-person branch and as CGC in the
            // legal-entity branch, so either kind of customer can be found with one input.
            if (model.CpfCnpj != null)
            {
                whereCpf = " and FPI.CPF like :CpfCnpjPesquisa ";
                whereCnpj = " and FPJ.CGC like :CpfCnpjPesquisa ";
            }

            // DtaManutencao is the latest closing date of service orders tied to the chassis's
            // attendances. Solicitacao is the smallest request description among orders closed on
            // that same latest date.
            if (!string.IsNullOrEmpty(chassiLocalizado))
            {
                selectChassi = @", (select max(ORDEM.DTA_ENCERRAMENTO) 
                                    from OFI_ATENDIMENTO ATE, OFI_ORDEM_SERVICO ORDEM 
                                     where ATE.EMPRESA = ORDEM.EMPRESA 
                                       and ATE.REVENDA = ORDEM.REVENDA 
                                       and ATE.CONTATO = ORDEM.CONTATO 
                                       and ATE.CHASSI = :ChassiLocalizado ) DtaManutencao, 
                                (select min(SOL.DES_SOLICITACAO) 
                                 from OFI_SOLICITACAO SOL, OFI_ATENDIMENTO ATE, OFI_ORDEM_SERVICO SERV 
                                    where ATE.EMPRESA = SOL.EMPRESA 
                                      and ATE.REVENDA = SOL.REVENDA 
                                      and ATE.CONTATO = SOL.CONTATO 
                                      and ATE.EMPRESA = SERV.EMPRESA 
                                      and ATE.REVENDA = SERV.REVENDA 
                                      and ATE.CONTATO = SERV.CONTATO 
                                      and ATE.CHASSI = :ChassiLocalizado
                                      and SERV.DTA_ENCERRAMENTO =  (select max(ORDEM.DTA_ENCERRAMENTO) 
                                                                  from OFI_ATENDIMENTO ATE, OFI_ORDEM_SERVICO ORDEM 
                                                                  where ATE.EMPRESA = ORDEM.EMPRESA 
                                                                    and ATE.REVENDA = ORDEM.REVENDA 
                                                                    and ATE.CONTATO = ORDEM.CONTATO 
                                                                    and ATE.CHASSI = :ChassiLocalizado)) Solicitacao ";
            }

            string queryReceptivo;

            if (!string.IsNullOrEmpty(join1))
            {
                // FC.CLIENTE = FC.CLIENTE is always true, so each optional fragment can start with
                // "and". UNION merges the natural-person and legal-entity branches and drops
                // duplicate rows, and the shared whereUni is applied to both.
                queryReceptivo = $@"select 
                                    FC.CLIENTE as Cliente, 
                                    FC.NOME as Nome, 
                                    FC.MUNICIPIO_ENTREGA as MunicipioEntrega, 
                                    FC.UF_ENTREGA as UfEntrega, 
                                    :ChassiLocalizado as Chassi 
                                    {selectChassi}
                                from FAT_CLIENTE FC 
                                {join1}
                                 where FC.CLIENTE = FC.CLIENTE 
                                {whereUni}
                                {whereUni2}
                                {whereCpf}
                             union 
                                 select 
                                    FC.CLIENTE as Cliente, 
                                    FC.NOME as Nome, 
                                    FC.MUNICIPIO_ENTREGA as MunicipioEntrega, 
                                    FC.UF_ENTREGA as UfEntrega, 
                                    :ChassiLocalizado as Chassi 
                                    {selectChassi}
                                from FAT_CLIENTE FC 
                                {join2}
                                 where FC.CLIENTE = FC.CLIENTE 
                                {whereUni}
                                {whereUni3}
                                {whereCnpj}";
            }
            else
            {
                // Without phone or CPF/CNPJ filters, a single select is enough; join2, whereUni2,
                // whereUni3 and the CPF/CNPJ clauses are all empty here.
                queryReceptivo = @"select 
                                    FC.CLIENTE as Cliente, 
                                    FC.NOME as Nome, 
                                    FC.MUNICIPIO_ENTREGA as MunicipioEntrega, 
                                    FC.UF_ENTREGA as UfEntrega, 
                                    :ChassiLocalizado as Chassi 
                                    " + selectChassi + @"
                                from FAT_CLIENTE FC 
                                 where FC.CLIENTE = FC.CLIENTE 
                                " + whereUni;
            }

            // Sorts by the second select column, the customer name. In the union form this applies
            // to the combined result.
            queryReceptivo += " order by 2";

            // Name, e-mail and document use a trailing wildcard only, so they match by prefix:
            // Nome "SILVA" becomes "SILVA%". ChassiLocalizado is bound even when null, because
            // every query variant selects it as Chassi.
            var objReceptivo = new
            {
                model.Empresa,
                model.Revenda,
                model.Chassi,
                model.Codigo,
                model.Contato,
                model.CpfCnpj,
                model.Email,
                model.Nome,
                model.Placa,
                model.Telefone,
                ChassiLocalizado = chassiLocalizado,
                NomePesquisa = model.Nome + "%",
                EmailPesquisa = model.Email + "%",
                CpfCnpjPesquisa = model.CpfCnpj + "%"
            };

            consultaResult.ConsultaReceptivo = DbContext.ObterLista<SelecaoReceptivo>(queryReceptivo, objReceptivo);

            return consultaResult;
        }

        /// <summary>
        /// The contact must be created before the providence, because the providence is linked to
        /// the sequence number that NovoContato returns.
        /// </summary>
        public string RegistrarContatoTelefonico(RegsitroContatoTelefonicoRequest request,
            ICacParametroModulo cacParametroModulo, ICacContatoModulo cacContatoModulo,
            ICacProvidenciaModulo cacProvidenciaModulo)
        {
            var parametroRegister = cacParametroModulo.ObterRegistroCacParametro(request.Empresa, request.Revenda);
            var departamento =
                new FatVendedorModulo().ObterDepartamento(request.Empresa, request.Revenda, request.Usuario);
            // A department of zero or less means the user is not registered as a seller in this
            // dealership, and a contact cannot be created without one.
            if (departamento <= 0)
            {
                throw new BeltaroException(
                    "Vendedor não associado ao usuário ativo na revenda selecionada!Para incluir novos contatos, o usuário deve estar cadastrado como vendedor.");
            }

            // Every scheduling parameter must be set before .Value is read in the calls below,
            // which would otherwise fail on a null.
            if (parametroRegister.AgendaFormaReceptivo == null || parametroRegister.AgendaSubTipoContato == null ||
                parametroRegister.AgendaClienteNaoidentificado == null || parametroRegister.AgendaTipoContato == null ||
                parametroRegister.AgendaOriReceptivo == null)
            {
                throw new BeltaroException(
                    "Parâmetros da Central de Agendamentos Avançada não informados nos parâmetros do CRM Plus.");
            }

            // The fixed codes and the trailing -1 are passed to NovoContato as they are; the
            // returned sequence identifies the new contact for the providence call.
            var sequenciaContato = cacContatoModulo.NovoContato("F", "Atendimento Central de Agendamentos", "P", "M", departamento,
                parametroRegister.AgendaTipoContato.Value, parametroRegister.AgendaSubTipoContato.Value, request.Usuario,
                request.Usuario, parametroRegister.AgendaClienteNaoidentificado.Value,
                parametroRegister.AgendaFormaReceptivo.Value, parametroRegister.AgendaOriReceptivo, request.Empresa,
                request.Revenda, -1);

            // AgendaFormaReceptivo is supplied for two consecutive arguments, and the user's
            // reason from the request is passed as the last argument.
            cacProvidenciaModulo.NovaProvidencia(request.Empresa, request.Revenda, sequenciaContato, request.Usuario, -1,
                parametroRegister.AgendaFormaReceptivo.Value, parametroRegister.AgendaFormaReceptivo.Value,
                "Contato ref. contato receptivo outros.", null, request.Motivo);


            // A success message is returned only after both the contact and the providence calls
            // finish without throwing.
            return "Registro realizado com sucesso!";
        }
    }
}
