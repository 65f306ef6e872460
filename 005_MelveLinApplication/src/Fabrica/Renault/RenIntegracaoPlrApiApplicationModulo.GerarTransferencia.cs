/*
 * Turns a branch-transfer request into a counter sale and builds the vehicle-sales query.
 * GerarTransferencia validates item quantities and the company parameters, then creates a contact,
 * records the transfer request date on it, opens a follow-up task and a service record, and writes
 * one counter-sale line per item, priced from cost or from the warranty price.
 * RetornaPoliticaPreco gives each of those lines its parts price policy. Most writes use the
 * transaction passed in by the caller, and this code never commits or rolls it back.
 * MontaSqlCargaVeiculo returns the text of an invoiced-vehicle-sales query together with its
 * company and dealership bind parameters.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Data;
using System.Data.Common;
using System.Dynamic;
using MelveLin.Utils;
using MelveLin.DTO.Models.Fabrica.Renault;

namespace MelveLin.Application.Fabrica.Renault
{
    public partial class RenIntegracaoPlrApiApplicationModulo : BaseModulo
    {
        /// <summary>
        /// The source dealership's Muvstok ids choose the company parameters, so the contact and
        /// lines are written under that company and dealership. The destination dealership's
        /// Muvstok ids give only the customer. The usuario argument is used for the follow-up task
        /// and the price policy, while the default counter salesperson's user owns the contact and
        /// the service record.
        /// </summary>
        private void GerarTransferencia(int empresaMuvstok, int revendaDeMuvstok, int revendaParaMuvstok, int usuario, IEnumerable<PlrApiTransferenciaFilialItemResponse> itensTransferencia, DateTime dataPedidoTransferencia, IDbTransaction transaction)
        {
            // Every item is checked before anything is written. A single zero or negative quantity
            // rejects the whole transfer, and no contact or order is left behind.
            if (itensTransferencia.Any(item => item.Quantidade <= 0))
            {
                // This check runs before the parameter lookup, so a bad quantity is reported even
                // when parameters are also missing.
                throw new BeltaroException("Item da transferência não pode ter quantidade menor que 1");
            }

            // Every nullable field read later with .Value comes from this record, which is why the
            // list below tests it before any of them is used.
            var parametro = RetornaPlrApiParametrosByMuvstokId(empresaMuvstok, revendaDeMuvstok);

            // All required company parameters are gathered and tested together. One error then
            // names every missing field, and the later `.Value` reads on these nullable parameters
            // cannot fail.
            var errosCamposObrigatorios = new List<(string mensagem, string valor)>(){
                ("Tipo do Contato", parametro.TipoContatoPlrApi?.ToString()),
                ("Sub Tipo do Contato", parametro.SubTipoContatoPlrApi?.ToString()),
                ("Forma de Contato", parametro.FormaContatoPlrApi?.ToString()),
                ("Origem do Tráfego", parametro.OrigemTrafegoPlrApi?.ToString()),
                ("Vendedor Padrão do Atendimento Balcão", parametro.VendedorPadraoAtendiBalcao?.ToString()),
                ("Transação Padrão do Atendimento Balcão", parametro.TransacaoPadraoAtendiBalcao)
            };
            var listErrosCamposObrigatorios = errosCamposObrigatorios.FindAll(value => string.IsNullOrEmpty(value.valor));
            if (listErrosCamposObrigatorios.Count > 0)
            {
                // With only the contact type and the counter transaction missing, the message ends
                // with "Tipo do Contato,Transação Padrão do Atendimento Balcão", joined by a comma
                // with no space.
                throw new BeltaroException($"Verificar os parâmetros da empresa: { string.Join(",", listErrosCamposObrigatorios.Select(c => c.mensagem))}");
            }

            // The destination dealership's Cliente becomes the customer of the contact, the billed
            // and invoiced customer of the service record, and the customer used for pricing each
            // line.
            var revendaMuvStok = RetornaPlrApiGerRevendaByMuvstokId(empresaMuvstok, revendaParaMuvstok);

            // The database clock is read once, so the scheduling date, the base of the validity
            // date and the stock availability query all use the same moment.
            var agora = funcoesGerais.DataHoraBD(null);
            // Company and dealership come from the source parameters and not from the Muvstok ids,
            // because every later module call works with the local codes.
            var empresa = parametro.Empresa;
            var revenda = parametro.Revenda;
            var cliente = revendaMuvStok.Cliente;

            FatVendedorModulo fatVendedorModulo = new FatVendedorModulo();
            // The default counter salesperson gives the department of the contact and the text
            // user id checked below.
            FatMntVendedorModel fatMntVendedor = fatVendedorModulo.GetFatMntVendedor(empresa, revenda, parametro.VendedorPadraoAtendiBalcao.Value);
            // The salesperson's user is stored as text. It must be a number, because it becomes
            // both the owner and the executor of the new contact.
            if (!int.TryParse(fatMntVendedor.Usuario, out int fBorMntVendedorUsuario))
            {
                // Nothing has been written yet, so a salesperson with no numeric user leaves no
                // contact behind.
                throw new BeltaroException("Erro ao gravar usuário em novo contato");
            }

            // The contact, follow-up task, service record and counter lines all share the caller's
            // transaction. If any later step throws, the whole transfer order can be rolled back
            // together.
            var contato = cacContatoModulo.NovoContato("A", "ATENDIMENTO BALCAO", "P", "P", fatMntVendedor.Departamento,
                parametro.TipoContatoPlrApi.Value, parametro.SubTipoContatoPlrApi.Value, fBorMntVendedorUsuario, fBorMntVendedorUsuario, cliente,
                parametro.FormaContatoPlrApi.Value, parametro.OrigemTrafegoPlrApi, empresa, revenda, 0, "0", "", "", 0, 0, false, false, null, null, transaction);

            // The transfer request date is stored on the contact separately, so the original
            // request date is kept even though the contact is created now.
            cacContatoModulo.AtualizaDataPedidoTransferenciaContato(empresa, revenda, contato, dataPedidoTransferencia, transaction);

            // A new follow-up module is bound to the same DbContext and transaction, so the task
            // commits or rolls back with the contact.
            CacProvidenciaModulo cacProvidenciaModulo = new CacProvidenciaModulo(DbContext, transaction);

            // The same contact form is passed both as the current form and as the form of the next
            // contact.
            cacProvidenciaModulo.NovaProvidencia(
                iPfEmpresa: empresa,
                iPfRevenda: revenda,
                iPfContato: contato,
                iPfUsuario: usuario,
                iPfUsuarioEncaminhado: usuario,
                iPfFormaContato: parametro.FormaContatoPlrApi.Value,
                iPfFormaNovoContato: parametro.FormaContatoPlrApi.Value,
                sPfDescricao: "Providêndia Automática: Iniciado transferência entre Filiais - PLR API");

            // A missing validity-days parameter counts as 0. A value of 0 or less leaves the
            // service validity date empty instead of calculating one.
            int diaValidade = PecParametroModulo.GetParametroDiaValidadeAtendimento(empresa, revenda) ?? 0;

            // The record is scheduled at the moment of creation. When validity days are set, for
            // example 5, the validity date is calculated by GerCalendario from that moment for
            // this company and dealership.
            ofiAtendimentoModulo.InserirOfiAtendimento(new OfiAtendimento
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contato,
                Origem = 'P',
                Situacao = 0,
                Usuario = fBorMntVendedorUsuario,
                BrirazoSolicitacao = 1,
                ClienteEmissaoNf = cliente,
                ClienteFaturamento = cliente,
                DtaAgendamento = agora,
                DtaValidade = diaValidade <= 0 ? null : GerCalendario.CalculaDataValidade(empresa, revenda, agora, diaValidade)
            }, transaction);

            // The counter-sale lines are numbered in the order the transfer items arrive, starting
            // at 0, so each line has its own order under the same contact.
            var ordem = 0;
            // Each item is looked up, taxed, priced and written before the next one is read, so an
            // unregistered SKU later in the list stops the loop after earlier lines were created.
            foreach (var item in itensTransferencia)
            {
                // The SKU must match a registered stock item with a positive id. Otherwise the
                // transfer stops here, and the lines already created stay in the same transaction.
                var dadosItemEstoque = new PecItemEstoqueModulo().GetPecItemEstoque(empresa, item.Sku, transaction);
                if (dadosItemEstoque == null || dadosItemEstoque.ItemEstoque <= 0)
                    throw new BeltaroException($"Erro ao gravar pedido no processo da PLR Api Renault. Item {item.Sku} não cadastrado.");

                // Whether PIS/COFINS applies depends on the item and the default counter
                // transaction, and that result feeds the price calculation on the next line.
                var ipiIncidePisCofins = pecItemEstoqueModulo.IncidePisCofins(empresa, dadosItemEstoque.ItemEstoque, parametro.TransacaoPadraoAtendiBalcao, transaction);

                // The price is calculated for the destination customer, so the same SKU can be
                // priced differently when the transfer goes to another branch.
                var precoPecas = pecPrecoCustoModulo.CalculaPrecoCusto(empresa, revenda, dadosItemEstoque.ItemEstoque, parametro.TransacaoPadraoAtendiBalcao, ipiIncidePisCofins, cliente, transaction);

                // If the cost-price calculation gives zero or less, the warranty price from the
                // stock record is used, so the line is never priced at zero just because no price
                // is set up.
                if (precoPecas <= 0)
                    precoPecas = Convert.ToDouble(dadosItemEstoque.PrecoGarantia);

                // A new counter-line module is created for each item, and its record is written in
                // the caller's transaction.
                var pecaBalcaoModulo = new PecPecaBalcaoModulo();
                // The line's Usuario is the salesperson code, not the numeric user that owns the
                // contact. ValTotal multiplies the unrounded price by the quantity before
                // rounding, so it can differ from ValUnitario times Quantidade. Availability comes
                // from MovimentaItem, which is called without the transaction. The price policy is
                // looked up again for each line with the calling user.
                pecaBalcaoModulo.CriaRegistroPecPecaBalcao(new PecaBalcaoModel
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    Usuario = parametro.VendedorPadraoAtendiBalcao.Value,
                    AtendeBalcao = contato,
                    Ordem = ordem++,
                    ItemEstoque = dadosItemEstoque.ItemEstoque,
                    TipoTransacao = parametro.TransacaoPadraoAtendiBalcao,
                    TipoVenda = 'V',
                    ValDesconto = 0,
                    PerDesconto = 0,
                    Politica = RetornaPoliticaPreco(empresa, revenda, usuario),

                    ValUnitario = CNPUtils.RoundToCNP(precoPecas, -2),
                    ValTotal = CNPUtils.RoundToCNP(precoPecas * item.Quantidade, -2),
                    ValUnitario4casas = CNPUtils.RoundToCNPDecimal(Convert.ToDecimal(precoPecas), -2),

                    QtdeDisponivel = movimentaItemModulo.MovimentaItem(empresa, revenda, dadosItemEstoque.ItemEstoque, "DISPONIVEL", "BALCAO", 0, agora, null),
                    Quantidade = item.Quantidade,
                    ItemEstoquePubPaf = CNPUtils.VerificaTamanho(item.Sku, 'N', 14),
                    ContatoBoutique = 'N',
                    Situacao = 'N'

                }, transaction);
            }
        }

        /// <summary>
        /// Returns the user's parts price policy only when the dealership uses price policies for
        /// parts. In every other case it returns 0.
        /// </summary>
        private int RetornaPoliticaPreco(int empresa, int revenda, int usuario)
        {
            // 0 is what a line gets when the dealership does not use parts price policies.
            int politicaVendaOrdemServico = 0;

            // The dealership setting is checked first, so the user's policy is never read for a
            // dealership that does not use it.
            if (moduloFuncoesGeraisOficina.UtilizaPoliticaPrecoPecas(empresa, revenda))
            {
                var politicaVendaOrdemServicoUsuario = moduloFuncoesGeraisOficina.ObterPoliticaPrecoPecaPorUsuario(usuario);
                // The user's policy value is converted to an int with ToInt before it is returned.
                politicaVendaOrdemServico = politicaVendaOrdemServicoUsuario.ToInt();
            }

            return politicaVendaOrdemServico;
        }

        /// <summary>
        /// Builds the query for invoiced vehicle sales in the selected companies and dealerships.
        /// It returns the SQL text and the parameters that belong to the company and dealership
        /// filter.
        /// </summary>
        private (string, ExpandoObject) MontaSqlCargaVeiculo(PlrApiCargaVeiculoRequest pFiltro)
        {
            // Only the company and dealership filter is sent as bound parameters. The dates are
            // written straight into the SQL text further down.
            var parametroEmpresasRevendas = CNPUtils.GetSqlInClauseEmpresaRevenda(pFiltro.EmpresaRevendaSelecionados, "FMC.EMPRESA", "FMC.REVENDA");
            // The margin is net invoice value over average cost times 100, rounded to two places.
            // For example, 110000 minus a 10000 discount over a cost of 80000 gives 125.00. A null
            // or zero cost gives 0 instead of dividing. The sale type checks a direct sale first,
            // so a direct sale of a used vehicle is VD, not VU. The CPF is cast to text for
            // individuals so that it shares one column with the CNPJ. Vehicles with no expenses
            // report 0 expenses.
            string sqlCommand = @"SELECT RP.EMPRESA Empresa,                                             
                                   RP.REVENDA Revenda,        
                                   FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                                   FMC.SERIE_NOTA_FISCAL SerieNotaFiscal,
                                   FMC.TIPO_TRANSACAO TipoTransacao,
                                   FMC.CONTADOR Contador,        
                                   RP.ID_CONCESSIONARIA_MUVSTOK ConcessionariaId,
                                   RP.ID_FILIAL_MUVSTOK FilialEntradaVeiculoId,
                                   RP.ID_FILIAL_MUVSTOK FilialSaidaVeiculoId,
                                   VV.DTA_ENTRADA DataEntradaVeiculo,
                                   VV.DTA_VENDA DataSaidaVeiculo,
                                   FMV.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                                   FMC.TOT_NOTA_FISCAL ValorVendaVeiculo,
                                   (COALESCE((SELECT SUM(VDV.VAL_DESPESA_VEICULO)
                                                FROM VEI_DESPESA_VEICULO VDV
                                               WHERE VDV.EMPRESA = VV.EMPRESA
                                                 AND VDV.VEICULO = VV.VEICULO), 0)) ValorDespesaVeiculo,
                                   CASE COALESCE(FMC.TOT_CUSTO_MEDIO, 0)
                                     WHEN 0 THEN
                                         0
                                     ELSE
                                         ROUND((FMC.TOT_NOTA_FISCAL - COALESCE(FMC.VALDESCONTO,0)) / FMC.TOT_CUSTO_MEDIO * 100, 2)
                                   END ValorMargemVeiculo,            
                                   CASE WHEN VV.TIPO_VENDA = 'D' THEN 'VD' 
                                        WHEN VV.NOVO_USADO = 'U' THEN 'VU'
                                        ELSE 'VN'
                                   END TipoVendaVeiculo,
                                   VV.CHASSI Veiculochassi,
                                   RP.CODIGO_EXTERNO_MUVSTOK VeiculoCodigoExterno,
                                   VF.MARCA VeiculoMarca,
                                   VV.MODELO VeiculoModelo,
                                   OFS.ANO_FABRICACAO VeiculoAnoFabricacao,
                                   OFS.ANO_MODELO VeiculoAnoModelo,
                                   VV.DES_VEICULO VeiculoDescricao,
                                   OFS.PLACA VeiculoPlaca,
                                   CASE WHEN FC.FISJUR = 'F' THEN CAST(FPF.CPF AS VARCHAR(14)) 
                                        ELSE FPJ.CGC 
                                   END ClienteCpfCnpj,
                                   FC.NOME ClienteNome,
                                   CASE WHEN FC.FISJUR = 'F' THEN 1
                                        ELSE 0
                                   END AS ClienteTipoPessoa,
                                   FCC.DES_CATEGORIA_CLIENTE ClienteSegmento,        
                                   FV.CPF VendedorCpfCnpj,
                                   FV.NOME VendedorNome,
                                   0 VendedorTipoPessoa,
                                   CC.DES_CARGO VendedorCargo ";

            // Every INNER JOIN must match or the invoice is dropped. This includes the
            // dealership's REN_PARAMETRO row and a salesperson whose user exists. The personal or
            // company record, the job title and the follow-up sheet with plate and years are LEFT
            // JOINs, so those columns come back null when missing.
            sqlCommand += @"        FROM FAT_MOVIMENTO_CAPA FMC INNER JOIN FAT_MOVIMENTO_VEICULO FMV ON (FMC.EMPRESA = FMV.EMPRESA             
                                                                                                   AND FMC.REVENDA            = FMV.REVENDA             
                                                                                                   AND FMC.NUMERO_NOTA_FISCAL = FMV.NUMERO_NOTA_FISCAL  
                                                                                                   AND FMC.SERIE_NOTA_FISCAL  = FMV.SERIE_NOTA_FISCAL   
                                                                                                   AND FMC.TIPO_TRANSACAO     = FMV.TIPO_TRANSACAO      
                                                                                                   AND FMC.CONTADOR           = FMV.CONTADOR)
                                          INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
                                          INNER JOIN VEI_VEICULO VV ON (VV.EMPRESA = FMV.EMPRESA
                                                                        AND VV.VEICULO = FMV.VEICULO) 
                                          INNER JOIN VEI_MODELO VM ON (VM.EMPRESA = VV.EMPRESA AND
                                                                       VM.MODELO = VV.MODELO)
                                          INNER JOIN VEI_FAMILIA VF ON (VF.EMPRESA = VM.EMPRESA AND 
                                                                        VF.FAMILIA = VM.FAMILIA)
                                          INNER JOIN FAT_CLIENTE FC ON (FC.CLIENTE = FMC.CLIENTE)
                                           LEFT JOIN FAT_PESSOA_FISICA FPF ON (FC.CLIENTE = FPF.CLIENTE)
                                           LEFT JOIN FAT_PESSOA_JURIDICA FPJ ON (FC.CLIENTE = FPJ.CLIENTE)
                                          INNER JOIN FAT_CATEGORIA_CLIENTE FCC ON (FCC.CATEGORIA = FC.CATEGORIA)                                   
                                          INNER JOIN FAT_NOTAS_VENDEDOR FNV ON (FNV.EMPRESA = FMC.EMPRESA 
                                                                                AND FNV.REVENDA = FMC.REVENDA 
                                                                                AND FNV.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL 
                                                                                AND FNV. SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                                                                                AND FNV.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO 
                                                                                AND FNV.CONTADOR = FMC.CONTADOR)                             
                                          INNER JOIN FAT_VENDEDOR FV ON (FV.EMPRESA = FNV.EMPRESA
                                                                         AND FV.REVENDA = FNV.REVENDA
                                                                         AND FV.VENDEDOR = FNV.VENDEDOR)
                                          INNER JOIN GER_USUARIO GU ON (GU.USUARIO = FV.USUARIO)
                                           LEFT JOIN CAC_CARGO CC ON   (CC.EMPRESA = FV.EMPRESA
                                                                        AND CC.CARGO = GU.CARGO)
                                           LEFT JOIN OFI_FICHA_SEGUIMENTO OFS ON (OFS.CHASSI = VV.CHASSI)
                                          INNER JOIN REN_PARAMETRO RP ON (RP.EMPRESA = FMC.EMPRESA
                                                                          AND RP.REVENDA = FMC.REVENDA) ";

            // The company and dealership condition opens the WHERE clause. The MAX(OPERACAO)
            // subquery then keeps, for each vehicle in the same company and dealership, only the
            // finalized sale invoice with the highest OPERACAO among those of the same sale type
            // and subtype, so a vehicle with several such invoices appears once.
            sqlCommand += $@"       WHERE {parametroEmpresasRevendas.Command}";
            // Dealerships with no PLR API flag are treated as 'N' and left out.
            sqlCommand += $@"         AND COALESCE (RP.UTILIZA_PLR_API, 'N' ) = 'S'
                               AND FMC.STATUS = 'F'                                          
                               AND FTT.TIPO = 'S'                                            
                               AND FTT.SUBTIPO_TRANSACAO = 'N' 
                               AND FNV.TIPO_VENDEDOR = 'N'
                               AND FMC.OPERACAO =  (SELECT MAX(FMC2.OPERACAO)
                                                      FROM FAT_MOVIMENTO_CAPA FMC2,                              
                                                           FAT_MOVIMENTO_VEICULO FMV2,                              
                                                           FAT_TIPO_TRANSACAO FTT2                               
                                                     WHERE FMC2.EMPRESA = FMV2.EMPRESA                           
                                                       AND FMC2.REVENDA = FMV2.REVENDA                           
                                                       AND FMC2.NUMERO_NOTA_FISCAL = FMV2.NUMERO_NOTA_FISCAL                               
                                                       AND FMC2.SERIE_NOTA_FISCAL = FMV2.SERIE_NOTA_FISCAL       
                                                       AND FMC2.TIPO_TRANSACAO = FMV2.TIPO_TRANSACAO             
                                                       AND FMC2.CONTADOR = FMV2.CONTADOR                         
                                                       AND FMV2.TIPO_TRANSACAO = FTT2.TIPO_TRANSACAO             
                                                       AND FMV2.EMPRESA = FMV.EMPRESA                            
                                                       AND FMV2.REVENDA = FMV.REVENDA
                                                       AND FMV2.VEICULO = VV.VEICULO
                                                       AND FMC2.STATUS = 'F'                                  
                                                       AND FTT2.TIPO = 'S'                                     
                                                       AND FTT2.SUBTIPO_TRANSACAO = 'N')";

            // Only the end date is moved to its last hour, so a vehicle invoiced at any time on
            // that day is included. The start is passed as a bare date, so it begins at midnight.
            sqlCommand += $@"         AND FMC.DTA_ENTRADA_SAIDA BETWEEN { CNPUtils.DataPSql(pFiltro.DataInicioMovimentacao, DbContext.IsOracle()) }
                                                             AND { CNPUtils.DataHoraPSql(pFiltro.DataFimMovimentacao.UltimaHora(), DbContext.IsOracle()) }";
            // Rows come grouped by company and dealership and then by invoice number, so the
            // invoices of one dealership arrive together.
            sqlCommand += "      ORDER BY FMC.EMPRESA, FMC.REVENDA, FMC.NUMERO_NOTA_FISCAL";

            // The SQL text refers to the bind names made by GetSqlInClauseEmpresaRevenda, so the
            // caller must run it with this Parameter object and not with one of its own.
            return (sqlCommand, parametroEmpresasRevendas.Parameter);
        }
    }
}
