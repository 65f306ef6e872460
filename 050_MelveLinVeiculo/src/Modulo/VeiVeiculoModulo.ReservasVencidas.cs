/*
 * Clears reservations whose end moment falls before a given date and time, both on order rows and
 * on vehicle rows, and lists the vehicles whose expired reservation points to a proposal or a
 * contract, together with the reserving seller's user. A stock query for vehicles is built from a
 * filter, and ObterInformacoesListaVeiConsultaVeiculo then goes over its rows: it drops rows by
 * optionals and value, computes the sale value, stock days and optionals total, and fills in
 * reservation client, seller and user names. The bulk updates of dealer price, situation and site
 * display flag handle one vehicle code at a time. Each one reads the vehicle first and writes a
 * change-log entry only when the update reports affected rows. Methods that take a transaction
 * pass it to each of their database calls, so the caller can group them.
 */
using MelveLin.Contabilidade;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Interfaces.Veiculos;
using MelveLin.DTO.Models.Veiculo;
using Dapper;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Peca;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Veiculo.Atendimento;
using MelveLin.Geral;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System;
using System.Linq;
using System.Dynamic;
using MelveLin.Utils.Model;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Utils;
using MelveLin.Utils.Enums;
using Microsoft.Extensions.DependencyInjection;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Veiculo.Modulo
{
    public partial class VeiVeiculoModulo : BaseModulo, IVeiVeiculoModulo
    {
        /// <summary>
        /// Only orders of the given company are cleared. The reservation end must be strictly
        /// before data, and no proposal of the order may be in situation '2' or '5'. The moment is
        /// turned into an SQL literal for the current database by CNPUtils.DataHoraPSql and is not
        /// bound as a parameter.
        /// </summary>
        public void CancelarReservasVencidasPedidosVeiculos(int empresa, string veiculo, DateTime data, IDbTransaction transaction = null)
        {
            // Rows whose DTA_FIM_RESERVA is null never satisfy the "<" comparison, so orders with
            // no reservation end are left untouched. Matched rows also lose their OBSERVACAO.
            var sql = @"  update VEI_PEDIDO                
                        set CLIENTE_RESERVA = null,   
                            REVENDA_RESERVA = null,   
                            VENDEDOR_RESERVA = null,  
                            DTA_FIM_RESERVA = null,   
                            OBSERVACAO = null 
                      where EMPRESA = :empresa
                      and   DTA_FIM_RESERVA < " + CNPUtils.DataHoraPSql(data, bancoDeDados) + @"
                      and   not exists (select 1 
                                        from VEI_PROPOSTA
                                        where EMPRESA = VEI_PEDIDO.EMPRESA
                                          and PEDIDO  = VEI_PEDIDO.PEDIDO 
                                          and SITUACAO in ('2','5'))";
            // The parameter object carries veiculo in both cases, but the clause that uses it is
            // added only for a non-empty code. Null or empty means every vehicle of the company.
            if (!string.IsNullOrEmpty(veiculo))
            {
                sql += @" and VEICULO = :veiculo";
            }
            base.DbContext.Execute(sql, new { empresa, veiculo }, transaction);
        }

        /// <summary>
        /// Only vehicles marked RESERVADO = 'S' whose reservation end is before data are reset to
        /// 'N' with every reservation column nulled. Two kinds are excluded: vehicles whose
        /// situation is registered with LOCALIZACAO 'V' for the same company, and vehicles with a
        /// proposal in situation '2' or '5'. There is no vehicle filter here, so the whole company
        /// is processed in one statement.
        /// </summary>
        public void CancelarReservasVencidasVeiculos(int empresa, DateTime data, IDbTransaction transaction = null)
        {
            // Example: a vehicle reserved until one day before data, in a situation not marked 'V'
            // and with no proposal in '2' or '5', ends with all listed columns null and RESERVADO
            // 'N'. The same vehicle with a proposal in situation '5' keeps its reservation.
            var sql = @" UPDATE VEI_VEICULO
                        SET CLIENTE_RESERVA = NULL,
                            EMPRESA_VENDEDOR_RESERVA = NULL,
                            REVENDA_VENDEDOR_RESERVA = NULL,
                            VENDEDOR_RESERVA = NULL,
                            DTA_RESERVA = NULL,
                            DTA_FIM_RESERVA = NULL,
                            OBSERVACAO_RESERVA = NULL,
                            RESERVADO = 'N',
                            TIPO_RESERVA = NULL,
                            LOC_PROPOSTA_RESERVA = NULL,
                            LOC_CONTRATO_RESERVA = NULL
                      WHERE EMPRESA = :empresa
                      AND   RESERVADO = 'S'
                      AND   DTA_FIM_RESERVA < " + CNPUtils.DataHoraPSql(data, bancoDeDados) + @"
                      AND   SITUACAO NOT IN
                           (SELECT SITUACAO FROM VEI_SITUACAO 
                             WHERE EMPRESA = VEI_VEICULO.EMPRESA
                             AND   LOCALIZACAO = 'V')
                      AND   VEICULO  NOT IN
                           (SELECT VEICULO FROM VEI_PROPOSTA
                             WHERE EMPRESA = VEI_VEICULO.EMPRESA
                             AND   VEICULO = VEI_VEICULO.VEICULO
                             AND   SITUACAO in ('2','5'))";

            base.DbContext.Execute(sql, new { empresa }, transaction);
        }

        /// <summary>
        /// Uses the same date test as the cancel methods but does not check situations or
        /// proposals. Rows are kept only when a proposal or contract reference is present. The
        /// inner join with FAT_VENDEDOR drops any vehicle whose reserving seller is not found under
        /// the vehicle's origin revenda.
        /// </summary>
        public List<VeiculoReservaVencidaModel> ObterVeiculosComReservasVencidas(int empresa, string veiculo, DateTime data, IDbTransaction transaction = null)
        {
            // Tipo is 'P' when a proposal reference exists and 'C' otherwise. Reserva joins both
            // references as text, with a null one becoming an empty string. For example, proposal
            // 123 with no contract gives Tipo 'P' and Reserva "123".
            var sql = @"   select FV.USUARIO Usuario,                                 
                            case                                        
                              when VV.LOC_PROPOSTA_RESERVA is not NULL  
                              then                                      
                                'P'                                  
                              else                                      
                                'C'                                   
                            end Tipo,                                   
                            coalesce(cast(VV.LOC_PROPOSTA_RESERVA as varchar(12)), '') +
                            coalesce(cast(VV.LOC_CONTRATO_RESERVA as varchar(12)), '') Reserva, 
                            VV.VEICULO Veiculo,                                 
                            VV.DTA_RESERVA DtaReserva,                             
                            VV.DTA_FIM_RESERVA DtaFimReserva,                         
                            VV.OBSERVACAO_RESERVA ObservacaoReserva                      
                            from VEI_VEICULO VV                              
                            inner join FAT_VENDEDOR FV                        
                              on (FV.EMPRESA  = VV.EMPRESA        and        
                                  FV.REVENDA  = VV.REVENDA_ORIGEM and        
                                  FV.VENDEDOR = VV.VENDEDOR_RESERVA)         
                            where VV.EMPRESA   = :empresa
                             and VV.RESERVADO = 'S'                        
                             and VV.DTA_FIM_RESERVA < " + CNPUtils.DataHoraPSql(data, bancoDeDados) + @"
                             and (VV.LOC_PROPOSTA_RESERVA is not NULL or     
                                  VV.LOC_CONTRATO_RESERVA is not NULL)";
            if (!string.IsNullOrEmpty(veiculo))
            {
                sql += " and VV.VEICULO = :veiculo ";
            }

            // Positions 2 and 3 are Tipo and Reserva. Each user's rows come together, 'C' rows
            // before 'P' rows, then by reference text, so "100" sorts before "99".
            sql += "order by FV.USUARIO, 2, 3 ";
            return base.DbContext.ObterLista<VeiculoReservaVencidaModel>(sql, new { empresa, veiculo }, transaction);
        }

        /// <summary>
        /// Joins vehicle, tracking sheet, model, color, category and situation by company and code.
        /// Each optional filter clause is appended only when its field is non-empty or positive.
        /// Rows pass only through the situation and company/revenda restrictions, which are always
        /// added.
        /// </summary>
        public List<VeiConsultaVeiculoModel> ObterListaVeiConsultaVeiculo(VeiFiltroConsultaVeiculoModel filtro, IDbTransaction transaction = null)
        {
            var funcoesGerais = new FuncoesGerais();
            var parameters = filtro.GetExpandibleObject();

            // Modelo, Chassi and Cor are wrapped in '%' so the LIKE clauses below match them
            // anywhere in the column, e.g. "GOL" becomes "%GOL%". The caller's filter object keeps
            // the wrapped values afterwards.
            if (!string.IsNullOrEmpty(filtro.Modelo))
            {
                filtro.Modelo = "%" + filtro.Modelo + "%";
            }

            if (!string.IsNullOrEmpty(filtro.Chassi))
            {
                filtro.Chassi = "%" + filtro.Chassi + "%";
            }

            if (!string.IsNullOrEmpty(filtro.Cor))
            {
                filtro.Cor = "%" + filtro.Cor + "%";
            }

            // PrecoPublico adds the model's paint surcharge that matches the sheet's paint type M,
            // P or E, treating missing amounts as 0. Example: price 50000 with val_pintura_m 1200
            // and type 'M' gives 51200, and a null price gives 1200. Other types get the bare
            // price. RevisaoEntrega is 'S' whenever a delivery revision date is set.
            var sql = @"  select
                          vei.EMPRESA Empresa,
                          vei.veiculo Veiculo,
                          mod.modelo Modelo,
                          mod.des_modelo DesModelo,
                          case fic.tipo_pintura 
                            when 'M' then coalesce(mod.preco_publico, 0)+coalesce(mod.val_pintura_m, 0)
                            when 'P' then coalesce(mod.preco_publico, 0)+coalesce(mod.val_pintura_p, 0)
                            when 'E' then coalesce(mod.preco_publico, 0)+coalesce(mod.val_pintura_e, 0)
                            else coalesce(mod.preco_publico, 0)
                          end PrecoPublico,
                          mod.frete_venda FreteVenda,
                          mod.val_seguro ValSeguro,
                          mod.val_web ValWeb,
                          vei.preco_concessionaria PrecoConcessionaria,
                          vei.cor Cor,
                          cve.des_cor DesCor,
                          fic.placa Placa,
                          fic.ano_fabricacao AnoFabricacao,
                          fic.ano_modelo AnoModelo,
                          vei.chassi Chassi,
                          vei.categoria_veiculo Categoria,
                          cat.des_categoria_veiculo DesCategoria,
                          vei.novo_usado NovoUsado,
                          fic.renavam Renavam,
                          fic.combustivel Combustivel,
                          fic.identificacao Identificacao,
                          fic.observacao Observacao,
                          fic.pacote Pacote,
                          vei.dta_fat_fabrica DataFatura,
                          vei.dta_entrada DataEntrada,
                          vei.dta_venda DataVenda,
                          vei.dta_inicio_correcao DataInicio,
                          vei.dta_fim_correcao DataFim,
                          vei.numero_nota_nfentrada NotaEntrada,
                          vei.situacao Situacao,
                          sit.des_situacao DesSituacao,
                          vei.des_veiculo DesVeiculo,
                          vei.dta_fim_reserva DataFimReserva,
                          vei.observacao_reserva ObservacaoReserva,
                          vei.cliente_reserva ClienteReserva,
                          vei.empresa_vendedor_reserva EmpresaVendedorReserva,
                          vei.revenda_vendedor_reserva RevendaVendedorReserva,
                          vei.vendedor_reserva VendedorReserva,
                          vei.reservado Reservado,
                          vei.tipo_comercializacao TipoComercializacao,
                          vei.tipo_veiculo TipoVeiculo,
                          vei.departamento Departamento,
                          vei.revenda_origem RevendaOrigem,
                          vei.opcionais Opcionais,
                          vei.PRECO_MINIMO_COMERCIALIZACAO PrecoMinimoComercializacao,
                          vei.foto_frente FotoFrente,
                          vei.foto_traseira FotoTraseira,
                          vei.foto_lateral FotoLateral,
                          vei.foto_interna FotoInterna, 
                          vei.foto_documento FotoDocumento, 
                          case when vei.dta_revisao_entrega is not null then 'S' else 'N' end RevisaoEntrega
                          from
                          VEI_VEICULO vei,
                          OFI_FICHA_SEGUIMENTO fic,
                          VEI_MODELO mod,
                          VEI_COR cve,
                          VEI_CATEGORIA_VEICULO cat,
                          VEI_SITUACAO sit
                          
                          where vei.chassi    = fic.chassi
                          and vei.empresa   = mod.empresa
                          and vei.modelo    = mod.modelo
                          and vei.empresa   = cve.empresa
                          and vei.cor       = cve.cor
                          and vei.empresa   = cat.empresa 
                          and vei.categoria_veiculo = cat.categoria_veiculo 
                          and vei.empresa   = sit.empresa 
                          and vei.situacao  = sit.situacao ";

            // A user who holds function permission 379 also sees situations located at 'F' that
            // are flagged available for sale. Everyone else sees only situations located at 'E'.
            if (funcoesGerais.PermissaoFuncao(filtro.Usuario, 379))
            {
                sql += @"and ( sit.localizacao = 'E' or (SIT.LOCALIZACAO = 'F' and SIT.DISP_VENDA = 'S')) ";
            }
            else
            {
                sql += "and sit.localizacao =  'E' ";
            }

            // The helper returns both the company/revenda SQL fragment and a parameter object
            // built from the filter's expandable object. That returned object replaces parameters,
            // and the later placeholders such as :CodigoPlaca, :Modelo and :AnoInicial are bound
            // against it.
            SqlEmpresaRevendaResult sqlEmpesa = CNPUtils.GetSqlInClauseEmpresaRevenda(filtro.FiltroRevenda, "vei.empresa", "vei.revenda_origem", parameters);

            sql += $" and ({sqlEmpesa.Command})";
            parameters = sqlEmpesa.Parameter;

            // The code matches either the vehicle code or the plate exactly, not by pattern.
            if (!string.IsNullOrEmpty(filtro.CodigoPlaca))
            {
                sql += " and (vei.veiculo = :CodigoPlaca or fic.placa = :CodigoPlaca) ";
            }

            if (!string.IsNullOrEmpty(filtro.Modelo))
            {
                sql += "  and mod.des_modelo like :Modelo ";
            }

            if (!string.IsNullOrEmpty(filtro.Chassi))
            {
                sql += "  and vei.chassi like :Chassi ";
            }

            if (!string.IsNullOrEmpty(filtro.Cor))
            {
                sql += "  and cve.des_cor like :Cor ";
            }

            if (!string.IsNullOrEmpty(filtro.Pacote))
            {
                sql += "  and fic.pacote = :Pacote ";
            }

            if (!string.IsNullOrEmpty(filtro.NovoUsado))
            {
                sql += "  and vei.novo_usado = :NovoUsado ";
            }

            // Both years positive give an inclusive BETWEEN, so 2018 to 2020 keeps 2018, 2019 and
            // 2020, and an initial year above the final one matches nothing. Only the initial
            // year, e.g. 2018 with 0, keeps model year 2018 alone. Only the final year is likewise
            // an equality test.
            if (filtro.AnoInicial > 0)
            {
                if (filtro.AnoFinal > 0)
                {
                    sql += " and fic.ano_modelo between :AnoInicial and :AnoFinal ";
                }
                else
                {
                    sql += " and fic.ano_modelo = :AnoInicial ";
                }
            }
            else if (filtro.AnoFinal > 0)
            {
                sql += " and fic.ano_modelo = :AnoFinal ";
            }

            return base.DbContext.ObterLista<VeiConsultaVeiculoModel>(sql, parameters, transaction);
        }

        /// <summary>
        /// The result is true when no optionals are requested or the lookup returns rows for this
        /// chassis and model. When consultaPacotes is true and pacotes is not null, it additionally
        /// needs a non-empty pacote equal to one of the entries. With pacotes null or
        /// consultaPacotes false, only the optionals decide.
        /// </summary>
        public bool VerificarOpcionaisVeiculo(List<string> opcionais, string chassi, string modelo, string pacote, List<string> pacotes = null, bool consultaPacotes = true)
        {
            var opcionalModeloService = new VeiOpcionalModeloModulo();
            bool continuar = true;

            if (opcionais.Any())
            {
                // The code "000000" is appended to the caller's list itself, so each call with a
                // non-empty list grows that list by one before the lookup runs.
                opcionais.Add("000000");
                continuar = false;

                if (opcionalModeloService.ObterOpcionaisVeiculoPorChassiModelo(chassi, modelo, opcionais).Any())
                {
                    continuar = true;
                }
            }

            // Example: no optionals, pacotes ["A","B"] and pacote "B" return true, while pacote
            // null or "C" return false. Package matching uses ordinal, case-sensitive string
            // equality.
            if (continuar && consultaPacotes && pacotes != null)
            {
                continuar = false;
                if (string.IsNullOrEmpty(pacote))
                {
                    continuar = false;
                }

                if (!string.IsNullOrEmpty(pacote) && pacotes.Any(p => pacote.Equals(p)))
                {
                    continuar = true;
                }
            }

            return continuar;
        }

        /// <summary>
        /// Runs the stock query once, then checks each row in turn, so the result can hold fewer
        /// rows than the query returned. Rows that pass get Origem "CADASTRO" and enriched names
        /// and values, and keep the query's order.
        /// </summary>
        public List<VeiConsultaVeiculoModel> ObterInformacoesListaVeiConsultaVeiculo(VeiFiltroConsultaVeiculoModel filtro)
        {
            var veiculoService = new VeiculoCompartilhadoModulo();
            var clienteService = new FatClienteModulo();
            var vendedorService = new FatVendedorModulo();
            var gerUsuarioModulo = new GerUsuarioModulo();
            var listaVeiculos = new List<VeiConsultaVeiculoModel>();
            // No transaction is given, so the query runs outside any caller transaction.
            var result = ObterListaVeiConsultaVeiculo(filtro);

            foreach (var item in result)
            {
                bool continuar = true;

                /*Validação dos opcionais enviados*/
                if (!VerificarOpcionaisVeiculo(filtro.ListaOpcionais(), item.Chassi, item.Modelo, item.Pacote, null, false))
                {
                    // A row that fails the optionals check, with the package check turned off, is
                    // dropped before any value is computed for it.
                    continue;
                }

                // A new vehicle's sale value comes from the shared module, using the parameters of
                // the filter's company and revenda, the current UTC time, and two Sim/Não
                // parameter flags for edition and package pricing. Any other vehicle simply takes
                // its dealer price.
                if (item.NovoUsado.ToString() == EnumNovoUsado.Novo.ObterDescricao())
                {
                    veiculoService.LerParametro(filtro.Empresa, filtro.Revenda);
                    ParametroCompartilhado parametro = veiculoService.Parametro;

                    item.ValorVenda = veiculoService.CalculoValorVenda(item.Empresa, item.RevendaOrigem, null, item.Veiculo, DateTime.UtcNow, parametro.UtilizaPrecoEdicao.ToString() == EnumSimNao.Sim.ObterDescricao(), parametro.UtilizaPrecoPacote.ToString() == EnumSimNao.Sim.ObterDescricao());
                }
                else
                {
                    item.ValorVenda = item.PrecoConcessionaria;
                }

                /*Filtro de valores*/
                if (filtro.ValorMinimo != 0)
                {
                    // Each non-zero limit assigns continuar from CompareValue with a 0.005
                    // tolerance. When both limits are set, the maximum check is assigned last and
                    // alone decides whether the row is kept.
                    continuar = CNPUtils.CompareValue(item.ValorVenda.Value, filtro.ValorMinimo, 0.005) < 0;
                }

                if (filtro.ValorMaximo != 0)
                {
                    continuar = CNPUtils.CompareValue(item.ValorVenda.Value, filtro.ValorMaximo, 0.005) < 0;
                }

                // Parameters are read again here for every kept row. Stock days are counted up to
                // the current UTC time, and the optionals total depends on the parameter's
                // ImprimeValorOpcionaisRel setting.
                if (continuar)
                {
                    //Basico
                    veiculoService.LerParametro(filtro.Empresa, filtro.Revenda);
                    ParametroCompartilhado parametro = veiculoService.Parametro;

                    item.DiasEstoque = veiculoService.CalculoDiasEstoque(item.Empresa, item.Veiculo, DateTime.UtcNow);
                    item.ValorOpcional = veiculoService.SomaOpcionais(parametro.ImprimeValorOpcionaisRel, item.Chassi);

                    /*Reserva Veiculo*/
                    if (item.ClienteReserva.HasValue)
                    {
                        item.NomeClienteReserva = clienteService.ObterClienteNome(item.ClienteReserva.Value);
                    }

                    // The seller is looked up only when the seller code, company and revenda are
                    // all present. A lookup that returns null leaves the seller name and user as
                    // they were.
                    if (item.VendedorReserva.HasValue)
                    {
                        if (item.EmpresaVendedorReserva.HasValue && item.RevendaVendedorReserva.HasValue)
                        {
                            FatUsuarioVendedorModel vendedor = vendedorService.ObterUsuarioVendedor(item.EmpresaVendedorReserva.Value, item.RevendaVendedorReserva.Value, item.VendedorReserva.Value);

                            if (vendedor != null)
                            {
                                item.NomeVendedorReserva = vendedor.Nome;
                                item.UsuarioReserva = vendedor.Usuario;
                            }
                        }
                    }

                    // The user may come from the query row or from the seller lookup just above.
                    // That lookup has to run first so that its user also gets a name here.
                    if (item.UsuarioReserva.HasValue)
                    {
                        var usuario = gerUsuarioModulo.ObterRegistroGerUsuario(new GerUsuarioBaseModel { Usuario = item.UsuarioReserva.Value });

                        if (usuario != null)
                        {
                            item.NomeUsuarioReserva = usuario.Nome;
                        }
                    }

                    item.Origem = "CADASTRO";

                    /*Lista*/
                    listaVeiculos.Add(item);
                }
            }

            return listaVeiculos;
        }

        /// <summary>
        /// The row changes only when its current origin revenda equals revenda. Both the origin and
        /// entry-note revenda then become novaRevenda. The log key is company-newRevenda-chassis,
        /// e.g. "1-5-ABC123", and the log is written whatever row count the update returns.
        /// </summary>
        public void AlterarRevendaVeiculo(int novaRevenda, int empresa, int revenda, string chassi, DbTransaction transaction = null)
        {
            var veiculoBefore = ObterVeiculoChassi(empresa, chassi, transaction);
            var veiculoAfter = veiculoBefore;
            veiculoAfter.RevendaOrigem = novaRevenda;
            veiculoAfter.RevendaNfentrada = novaRevenda;

            var sql = @"UPDATE 
                                    VEI_VEICULO 
                               SET 
                                    REVENDA_ORIGEM = :novaRevenda, 
                                    REVENDA_NFENTRADA= :novaRevenda
                               WHERE 
                                    EMPRESA = :empresa 
                                    AND REVENDA_ORIGEM = :revenda 
                                    AND CHASSI = :chassi ";

            DbContext.Execute(sql, new
            {
                novaRevenda,
                empresa,
                revenda,
                chassi
            }, transaction);

            var funcoesGerais = new FuncoesGerais();
            funcoesGerais.GravaLogAlteracao(empresa, novaRevenda, "A", "VEI_VEICULO", $"{empresa}-{novaRevenda}-{chassi}",
                                        veiculoBefore, veiculoAfter, transaction);
        }

        /// <summary>
        /// Every listed vehicle gets the same new price. Each one is read, updated and logged on
        /// its own, with log revenda 1, and only when the update affected rows. No transaction is
        /// passed to these calls.
        /// </summary>
        public void AlteraPrecoConcessionariaVeiculos(AlteraPecoConcessionariaVeiculoModel model)
        {
            foreach (var veiculo in model.Veiculos)
            {
                // Obter veiculo antes de alterar para gravar o log
                VeiVeiculoModel veiculoBefore = ObterVeiculo(model.Empresa, veiculo);
                VeiVeiculoModel veiculoAfter = veiculoBefore;
                veiculoAfter.PrecoConcessionaria = model.PrecoNovoConcessionaria;

                string sql = @"UPDATE VEI_VEICULO 
                        SET PRECO_CONCESSIONARIA = :Preco 
                        WHERE EMPRESA = :Empresa
                        AND VEICULO = :Veiculo ";
                if (base.DbContext.Execute(sql, new
                {
                    Preco = model.PrecoNovoConcessionaria,
                    model.Empresa,
                    Veiculo = veiculo
                }) > 0)
                {
                    var funcoesGerais = new FuncoesGerais();
                    funcoesGerais.GravaLogAlteracao(model.Empresa, 1, "A", "VEI_VEICULO", $"{model.Empresa}-{veiculo}",
                                            veiculoBefore, veiculoAfter);
                }
            }
        }

        /// <summary>
        /// Follows the same per-vehicle read, update and log pattern as the price change, but sets
        /// the given situation code.
        /// </summary>
        public void AlteraSituacaoVeiculos(AlteraSituacaoVeiculoModel model)
        {
            foreach (var veiculo in model.Veiculos)
            {
                // Obter veiculo antes de alterar para gravar o log
                VeiVeiculoModel veiculoBefore = ObterVeiculo(model.Empresa, veiculo);
                VeiVeiculoModel veiculoAfter = veiculoBefore;
                veiculoAfter.Situacao = model.Situacao;

                string sql = @" UPDATE VEI_VEICULO SET SITUACAO = :Situacao
                            WHERE EMPRESA = :Empresa
                              AND VEICULO = :Veiculo ";
                if (base.DbContext.Execute(sql, new
                {
                    model.Situacao,
                    model.Empresa,
                    Veiculo = veiculo
                }) > 0)
                {
                    var funcoesGerais = new FuncoesGerais();
                    funcoesGerais.GravaLogAlteracao(model.Empresa, 1, "A", "VEI_VEICULO", $"{model.Empresa}-{veiculo}",
                                            veiculoBefore, veiculoAfter);
                }
            }
        }

        /// <summary>
        /// Accepts only the exact strings "Sim" and "Não", which are case- and accent-sensitive, so
        /// "sim" or "Nao" throws before anything is written. The value is stored as "S" or "N".
        /// </summary>
        public void AlteraDestaqueSiteCarClickVeiculo(AlteraSiteCarClickModel model)
        {
            if (model.ExibeSiteCarClick != "Sim" && model.ExibeSiteCarClick != "Não")
            {
                throw new BeltaroException(" Utilizar Sim ou Não para o Destaque.");
            }

            // The two assignments run in sequence. After the first turns "Sim" into "S", the
            // second leaves that value unchanged and only maps "Não".
            model.ExibeSiteCarClick = model.ExibeSiteCarClick == "Sim" ? "S" : model.ExibeSiteCarClick;
            model.ExibeSiteCarClick = model.ExibeSiteCarClick == "Não" ? "N" : model.ExibeSiteCarClick;

            foreach (var veiculo in model.Veiculos)
            {
                // Obter veiculo antes de alterar para gravar o log
                VeiVeiculoModel veiculoBefore = ObterVeiculo(model.Empresa, veiculo);
                VeiVeiculoModel veiculoAfter = veiculoBefore;
                veiculoAfter.Situacao = model.ExibeSiteCarClick;

                string sql = @" update VEI_VEICULO 
                            set EXIBE_SITE_CARCLICK = :ExibeSiteCarClick
                                 where EMPRESA = :Empresa
                            and VEICULO = :Veiculo ";
                if (base.DbContext.Execute(sql, new
                {
                    model.ExibeSiteCarClick,
                    model.Empresa,
                    Veiculo = veiculo
                }) > 0)
                {
                    var funcoesGerais = new FuncoesGerais();
                    funcoesGerais.GravaLogAlteracao(model.Empresa, 1, "A", "VEI_VEICULO", $"{model.Empresa}-{veiculo}",
                                            veiculoBefore, veiculoAfter);
                }
            }
        }

        /// <summary>
        /// An empty vehicle code throws before the query runs. The vehicle is joined to its
        /// tracking sheet by chassis and to the model by model code. A single record with color,
        /// chassis, years, RENAVAM and model description is returned.
        /// </summary>
        public CheckListInfoVeiculo ConsultaCheckListVeiculo(int empresa, string veiculo)
        {
            if (string.IsNullOrEmpty(veiculo))
            {
                throw new BeltaroException("Campo Código deve ser preenchido para a consulta.");
            }

            var sql = @"select VE.COR Cor,                                       
                          VE.CHASSI Chassi, 
                          FS.ANO_FABRICACAO AnoFabricao, 
                          FS.ANO_MODELO AnoModelo,  
                          FS.RENAVAM Renavam, 
                          MO.DES_MODELO DesModelo
                    from  VEI_VEICULO            VE,
                          OFI_FICHA_SEGUIMENTO   FS,
                          VEI_MODELO             MO
                    where FS.CHASSI             = VE.CHASSI
                      and FS.MODELO             = MO.MODELO
                      and VE.EMPRESA            = :empresa
                      and VE.VEICULO            = :veiculo ";

            return base.DbContext.Obter<CheckListInfoVeiculo>(sql, new { empresa, veiculo });
        }
    }
}
