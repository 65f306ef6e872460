/*
 * Generates the fiscal note that records a vehicle entering or leaving the workshop for a service
 * order, and creates the new contact that the note is filed under. GeraNotaEntradaVeiculo reads
 * the order, vehicle, state and workshop parameters and picks the entry or exit transaction
 * settings. It returns early if a billed or open note already exists for that order and
 * transaction type; otherwise it writes the operation, note header, note line, payment, cashier
 * and attendance rows under one transaction. BuscaPxContato runs before that transaction opens and
 * supplies the contact number that most of those rows share. Each write step catches its own
 * exception and only records the failure, so the commit or rollback decision is made once at the
 * end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Interfaces.Oficina;
using Dapper;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Geral.Modulos;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiOrdemServicoModulo : BaseModulo, IOfiOrdemServicoModulo
    {
        /// <summary>
        /// entradaSaida "E" selects the entry settings and any other value the exit settings.
        /// geraNFVeiculoOS "R" produces a billed note with a real series and movement row, while
        /// any other value produces an open "DL" note numbered by the new contact. contato
        /// identifies the existing workshop attendance that owns the service order, and
        /// valorVeiculo becomes the note total, item value and payment value.
        /// </summary>
        public void GeraNotaEntradaVeiculo(int empresa, int revenda, long contato, string entradaSaida, string geraNFVeiculoOS, double valorVeiculo, int usuario)
        {
            // Used to reserve sequence numbers (NUMERACAO_NFOS, FAT_OPERACAO, GER_OPERACAO); these
            // reservations happen before the write transaction is opened.
            MelveLin.Geral.FuncoesGerais funcoes = new MelveLin.Geral.FuncoesGerais();
            // Supplies the series code for billed notes from the form number found further down.
            FuncoesGeraisOficinaModulo funcoesGeraisOficinaModulo = new FuncoesGeraisOficinaModulo();
            // Supplies the note form (series) number for the exit or entry direction.
            MelveLin.Geral.Modulos.GerRevendaModulo gerRevendaModulo = new MelveLin.Geral.Modulos.GerRevendaModulo();

            string observacao = "";
            string NroOs = "";
            string nota = "";
            string obsInterna = "";
            int serie = 0;
            string lcOS = "";
            string modelo = "";
            string modelov = "";
            string tipoTransacao = "";
            string strTipoTransOficina = "";
            string tipoOperNF = "";
            string DesModelo = "";
            string uf = "";
            string caixaUsuarioRevenda = "";
            string strTipoTransacaoEnt = "";
            int? codTribEnt = null;
            int? codCFOPEnt = null;
            var verFaturado = "";
            string chassi = "";
            int? condicaoPagtoEnt = null;
            string origem = "";
            string placa = "";
            // Stays 0 when no vehicle data is found, and is passed to the contact model as 0 if it
            // ever becomes null.
            int? departamento = 0;
            string cor = "";
            string desCor = "";
            string ufEntrega = "";
            // Keeps the literal text "null" unless the model lookup returns a fiscal position; the
            // value is written to POSICAO_FISCAL as is.
            string posicaoFiscal = "null";
            string codEanGTIN = "";
            string codEanTribGTIN = "";

            // Customer that issues the note, filled from the vehicle query; it remains 0 when that
            // query finds nothing.
            int clienteDL = 0;
            // ORDEM value of the single line written to FAT_MOVIMENTO_DESC_LIVRE.
            int lcTo = 1;
            int brirazoOperacao = 0;
            // Reserved NUMERACAO_NFOS number; 0 means none was reserved, and later steps then fall
            // back to the service order number.
            int numeroOs = 0;
            string numeroLote = "";
            // Written as CONTADOR in every note row, so the header, line and movement rows all use
            // the counter 0.
            int contador = 0;
            int Operacao = 0;
            int novoContato = 0;
            int nroOs = 0;
            // Cleared by any failed write; it alone decides between commit and rollback at the
            // end.
            bool sucessoTran = true;
            // Becomes the vehicle value for billed notes and 0 otherwise; stored as
            // VAL_OUTROS_ICMS and VAL_OUTROS.
            double valorOutras = 0;

            // Cashier assigned to the user in this dealership; it is written to CAIXA on the
            // header, payment and cashier rows.
            string CaixaUsuarioDesc = $"select CAIXA from GER_USUARIO_REVENDA \n" +
                                      $"   WHERE EMPRESA = :empresa and REVENDA = :revenda and USUARIO = :usuario";

            // Dealership state, used both as the fallback delivery state and as the reference for
            // choosing in-state or out-of-state parameters.
            uf = DbContext.Obter<string>($@"SELECT UF FROM GER_REVENDA WHERE EMPRESA = :empresa and REVENDA = :revenda", new { empresa = empresa, revenda = revenda }, null, null, default(System.Data.CommandType?), false);
            caixaUsuarioRevenda = DbContext.Obter<string>(CaixaUsuarioDesc, new { empresa = empresa, revenda = revenda, usuario = usuario }, null, null, default(System.Data.CommandType?), false);

            // An empty or missing cashier becomes "0", so the CAIXA columns receive a value even
            // when the user has no cashier.
            caixaUsuarioRevenda = string.IsNullOrEmpty(caixaUsuarioRevenda) ? "0" : caixaUsuarioRevenda;

            var buscaNroOs = $@"select NRO_OS
                                   from OFI_ORDEM_SERVICO
                                  where EMPRESA = :empresa
                                    and REVENDA = :revenda
                                    and CONTATO = :contato";

            // Service order number belonging to the attendance passed as contato.
            NroOs = DbContext.Obter<string>(buscaNroOs, new { empresa = empresa, revenda = revenda, contato = contato }, null, null, default(System.Data.CommandType?), false);

            // From here on nota carries the service order number used as the key in every later
            // query and as NRO_OS_NFESV; it stays empty when the attendance has no order.
            if(!string.IsNullOrEmpty(NroOs))
            {
                nota = NroOs;
            }

            // Without a service order no vehicle data is loaded, so chassis, model, customer and
            // descriptions all stay empty or zero.
            if(!string.IsNullOrEmpty(nota))
            {
                // All joins are inner joins, so the query returns a row only when the order,
                // attendance, contact, client, vehicle file, model and colour rows all match; a
                // missing colour or model row leaves every vehicle field unset.
                var buscaObsDadosOficina = $@"SELECT OA.DEPARTAMENTO Departamento,
                                                     CC.CLIENTE ClienteEmissaoNf,
                                                     OA.CHASSI Chassi, 
                                                     OA.PLACA Placa,
                                                     OA.MODELO Modelo,
                                                     FC.UF_ENTREGA UfEntrega,
                                                     OFS.COR Cor,
                                                     VCR.DES_COR DesCor,
                                                     VMD.DES_MODELO DesModelo,
                                                     OOS.NRO_OS NroOs,
                                                     OFS.COD_EAN_GTIN CodEanGTIN,
                                                     OFS.COD_EAN_TRIB_GTIN CodEanTribGTIN
                                                from OFI_ATENDIMENTO OA,   
                                                     CAC_CONTATO CC,
                                                     OFI_ORDEM_SERVICO OOS,
                                                     FAT_CLIENTE FC,
                                                     OFI_FICHA_SEGUIMENTO OFS,
                                                     VEI_MODELO VMD, 
                                                     VEI_COR VCR
                                               where OOS.EMPRESA = :empresa
                                                 and OOS.REVENDA = :revenda
                                                 and OOS.NRO_OS = :numOs
                                                 and OA.EMPRESA = CC.EMPRESA
                                                 and OA.CONTATO = CC.CONTATO
                                                 and OA.EMPRESA = OOS.EMPRESA
                                                 and OA.REVENDA = OOS.REVENDA
                                                 and OA.CONTATO = OOS.CONTATO
                                                 and FC.CLIENTE = CC.CLIENTE
                                                 and OFS.CHASSI = OA.CHASSI
                                                 and VMD.EMPRESA = :empresa
                                                 and VMD.MODELO = OA.MODELO
                                                 and VCR.EMPRESA = :empresa
                                                 and VCR.COR = OFS.COR";

                // The order number is bound as a parameter, not interpolated, even though the
                // string uses $@.
                var finalObsDadosOficina = DbContext.Obter<DadosOficinaAux>(buscaObsDadosOficina, new { empresa = empresa, revenda = revenda, numOs = nota }, null, null, default(System.Data.CommandType?), false);

                if (finalObsDadosOficina != null)
                {
                    departamento = finalObsDadosOficina.Departamento;
                    clienteDL = finalObsDadosOficina.ClienteEmissaoNf;
                    chassi = finalObsDadosOficina.Chassi;
                    placa = finalObsDadosOficina.Placa;
                    modelo = finalObsDadosOficina.Modelo;
                    DesModelo = finalObsDadosOficina.DesModelo;
                    ufEntrega = finalObsDadosOficina.UfEntrega;
                    cor = finalObsDadosOficina.Cor;
                    desCor = finalObsDadosOficina.DesCor;
                    modelov = finalObsDadosOficina.Modelo;
                    nroOs = finalObsDadosOficina.NroOs;
                    // Multi-line description that becomes the note line text for entry notes; the
                    // indentation inside the string is part of the stored text.
                    observacao = $"Modelo: {finalObsDadosOficina.Modelo}\n" +
                                  $"                                          - {finalObsDadosOficina.DesModelo}\n" +
                                  $"                                          Chassi: {finalObsDadosOficina.Chassi}\n" +
                                  $"                                          Placa: {finalObsDadosOficina.Placa}\n" +
                                  $"                                          Ref. O.S. Nro.: {finalObsDadosOficina.NroOs}";
                    codEanGTIN = finalObsDadosOficina.CodEanGTIN;
                    codEanTribGTIN = finalObsDadosOficina.CodEanTribGTIN;
                    // A client with no delivery state is treated as in-state, because the
                    // comparison further down then sees ufEntrega equal to uf.
                    if (string.IsNullOrEmpty(ufEntrega))
                    {
                        ufEntrega = uf;
                    }
                }
            }

            // The fiscal position is looked up only when the vehicle query returned a model code.
            if(!string.IsNullOrEmpty(modelov))
            {
                var buscaModelo = $@"SELECT POSICAO_FISCAL
                                       from VEI_MODELO
                                      where EMPRESA = :empresa
                                        and MODELO = :modeloV";

                var finalBuscaModelo = DbContext.Obter<string>(buscaModelo, new { empresa = empresa, modeloV = modelov }, null, null, default(System.Data.CommandType?), false);

                // An empty result keeps the previous posicaoFiscal value.
                if(finalBuscaModelo != null && !string.IsNullOrEmpty(finalBuscaModelo))
                {
                    posicaoFiscal = finalBuscaModelo;
                }
            }

            // Same delivery state as the dealership selects the base parameter columns; any other
            // state selects the _FE columns. Both sets are aliased to the same names so one
            // OfiParametroEmissaoNFAux shape maps either result. GERA_NUMERACAO_NFOS has no _FE
            // variant and is read from the same column in both cases.
            if (ufEntrega == uf)
            {
                tipoOperNF = $" TIPO_TRANSACAO_NFEV TipoTransacaoNFEV,\n" +
                             $"                             TIPO_TRANSACAO_NFSV TipoTransacaoNFSV,\n" +
                             $"                             CODIGO_TRIBUTACAO_NFEV CodigoTributacaoNFEV,\n" +
                             $"                             CODIGO_TRIBUTACAO_NFSV CodigoTributacaoNFSV,\n" +
                             $"                             CODIGO_CFOP_NFEV CodigoCFOPNFEV,\n" +
                             $"                             CODIGO_CFOP_NFSV CodigoCFOPNFSV,\n" +
                             $"                             COND_PAGTO_NFEV CondPagtoNFEV,\n" +
                             $"                             GERA_NUMERACAO_NFOS GeraNumeracaoNFOS,\n" +
                             $"                             COND_PAGTO_NFSV CondPagtoNFSV ";
            } else
            {
                tipoOperNF = $" TIPO_TRANSACAO_NFEV_FE TipoTransacaoNFEV,\n" +
                             $"                             TIPO_TRANSACAO_NFSV_FE TipoTransacaoNFSV,\n" +
                             $"                             CODIGO_TRIBUTACAO_NFEV_FE CodigoTributacaoNFEV,\n" +
                             $"                             CODIGO_TRIBUTACAO_NFSV_FE CodigoTributacaoNFSV,\n" +
                             $"                             CODIGO_CFOP_NFEV_FE CodigoCFOPNFEV,\n" +
                             $"                             CODIGO_CFOP_NFSV_FE CodigoCFOPNFSV,\n" +
                             $"                             COND_PAGTO_NFEV_FE CondPagtoNFEV,\n" +
                             $"                             GERA_NUMERACAO_NFOS GeraNumeracaoNFOS,\n" +
                             $"                             COND_PAGTO_NFSV_FE CondPagtoNFSV";
            }

            // The column list comes from one of two fixed strings built above; empresa and revenda
            // are still bound as parameters.
            var buscaTipoTransOF = "SELECT " + tipoOperNF +
                   " from OFI_PARAMETRO" +
                   " where EMPRESA = :empresa" +
                   "   and REVENDA = :revenda";

            // One parameter row per company and dealership holds the transaction types, tax codes,
            // CFOPs and payment conditions for entry and exit.
            var finalTranEnt = DbContext.Obter<OfiParametroEmissaoNFAux>(buscaTipoTransOF, new { empresa = empresa, revenda = revenda }, null, null, default(System.Data.CommandType?), false);

            // Without a parameter row the transaction type, codes and condition stay empty or
            // null; the later queries and inserts then run with those empty values, and the
            // differing-types check is skipped.
            if (finalTranEnt != null)
            {
                // Always the entry transaction type, whatever the direction; the exit path uses it
                // to find the earlier entry note for the same order and chassis.
                tipoTransacao = finalTranEnt.TipoTransacaoNFEV;
                // Only the exact string "E" is treated as entry; every other value, including
                // null, takes the exit settings.
                if (entradaSaida == "E")
                {
                    strTipoTransacaoEnt = finalTranEnt.TipoTransacaoNFEV;
                    codCFOPEnt = finalTranEnt.CodigoCFOPNFEV;
                    codTribEnt = finalTranEnt.CodigoTributacaoNFEV;
                    condicaoPagtoEnt = finalTranEnt.CondPagtoNFEV;
                    obsInterna = "Entrada do veículo na oficina.";
                    // EV or SV is stored as TIPO_NF_OS on the movement row, and the exit path
                    // looks for the "EV" row written by an earlier entry.
                    origem = "EV";
                    // Only an entry reserves a NUMERACAO_NFOS number, and only when the parameter
                    // flag is 'S'; an exit keeps numeroOs at 0.
                    if (finalTranEnt.GeraNumeracaoNFOS == 'S')
                    {
                        numeroOs = funcoes.BuscaProximoNumero(empresa, revenda, "OFI_ATENDIMENTO", "NUMERACAO_NFOS", 1, "", 0);
                    }
                }
                else
                {
                    strTipoTransacaoEnt = finalTranEnt.TipoTransacaoNFSV;
                    codCFOPEnt = finalTranEnt.CodigoCFOPNFSV;
                    codTribEnt = finalTranEnt.CodigoTributacaoNFSV;
                    condicaoPagtoEnt = finalTranEnt.CondPagtoNFSV;
                    obsInterna = "Saída do veículo da oficina.";
                    origem = "SV";
                }

                // The duplicate-note check and the exit path's search for the entry note both key
                // on the transaction type, so equal entry and exit types would make entry and exit
                // notes indistinguishable. The check runs after the fields are assigned but before
                // any write, and raises status 412.
                if (finalTranEnt.TipoTransacaoNFEV == finalTranEnt.TipoTransacaoNFSV)
                {
                    throw new BeltaroException("Atenção! Os parâmetros Tipo de Transação, informados na manutenção dos parâmetros da Oficina\r\nna aba O.S. > Gerar NF Veículos, devem ser diferentes para Entrada e Saída.\r\nNão será possível gerar a nota fiscal de entada/saída do veículo da oficina!", null, 412);
                }
            }

            // The TIPO of the chosen transaction type is stored as TIPO_OPERACAO on the cashier
            // row; it stays empty when the type is not found.
            var tipoTransOficina = $"SELECT TIPO \n" +
                                   $"                                                     from FAT_TIPO_TRANSACAO\n" +
                                   $"                                                    where TIPO_TRANSACAO = :tipoTransacao";

            var finalTipoTransOficina = DbContext.Obter<string>(tipoTransOficina, new { tipoTransacao = strTipoTransacaoEnt }, null, null, default(System.Data.CommandType?), false);

            if (finalTipoTransOficina != null)
            {
                strTipoTransOficina = finalTipoTransOficina;
            }

            // Looks for a note line already linked to this service order and transaction type
            // whose header is in status F or A, the two statuses this method writes.
            var buscaMovimento = $@"SELECT FMC.TIPO_TRANSACAO
                                              from FAT_MOVIMENTO_DESC_LIVRE FMDL,
                                                   FAT_MOVIMENTO_CAPA FMC        
                                            where FMDL.EMPRESA = :empresa
                                              and FMDL.REVENDA = :revenda
                                              and FMDL.NRO_OS_NFESV = :numOs
                                              and FMDL.TIPO_TRANSACAO = :tipoTransacao
                                              and FMC.EMPRESA = FMDL.EMPRESA
                                              and FMC.REVENDA = FMDL.REVENDA
                                              and FMC.NUMERO_NOTA_FISCAL = FMDL.NUMERO_NOTA_FISCAL
                                              and FMC.SERIE_NOTA_FISCAL = FMDL.SERIE_NOTA_FISCAL
                                              and FMC.TIPO_TRANSACAO = FMDL.TIPO_TRANSACAO
                                              and FMC.CONTADOR = FMDL.CONTADOR
                                              and FMC.STATUS in ('F', 'A')";

            // Bound with strTipoTransacaoEnt, so an entry note only blocks a second entry note,
            // and an exit note only blocks a second exit note.
            var finalDadosVeiculos = DbContext.Obter<string>(buscaMovimento, new { empresa = empresa, revenda = revenda, numOs  = nota, tipoTransacao = strTipoTransacaoEnt}, null, null, default(System.Data.CommandType?), false);

            // A matching note means the note was already generated, so the method returns before
            // reserving numbers, creating a contact or opening the transaction.
            if (finalDadosVeiculos != null)
            {
                return;
            }

            // The exit path builds the note line description with the vehicle data and a reference
            // to the entry note.
            if (entradaSaida == "S")
            {
                // Finds the entry note for the same order and chassis through its "EV" movement
                // row, which is written only when an entry note is generated with geraNFVeiculoOS
                // "R".
                var buscaDadosSaidaNf = $@"SELECT OFM.NUMERO_NOTA_FISCAL NroNotaNF,
                                                          OFM.SERIE_NOTA_FISCAL SerieNF,
                                                          FMC.DTA_ENTRADA_SAIDA DtaEntradaSaida
                                                     from OFI_FICHA_MOVIMENTO OFM, FAT_MOVIMENTO_CAPA FMC
                                                    WHERE OFM.EMPRESA = :empresa
                                                      and OFM.REVENDA = :revenda
                                                      and OFM.TIPO_TRANSACAO = :tipoTransacaoE
                                                      and OFM.NRO_OS = :numOs
                                                      and OFM.TIPO_NF_OS = 'EV'
                                                      and OFM.CHASSI = :chassi
                                                      and FMC.EMPRESA = OFM.EMPRESA
                                                      and FMC.REVENDA = OFM.REVENDA
                                                      and FMC.NUMERO_NOTA_FISCAL = OFM.NUMERO_NOTA_FISCAL
                                                      and FMC.SERIE_NOTA_FISCAL = OFM.SERIE_NOTA_FISCAL
                                                      and FMC.TIPO_TRANSACAO = OFM.TIPO_TRANSACAO
                                                      and FMC.CONTADOR = OFM.CONTADOR";

                // tipoTransacaoE is the entry transaction type taken from the parameters, not the
                // exit type chosen for this note.
                var finalBuscaDadosSaidaNf = DbContext.Obter<DadosNFSaidaAux>(buscaDadosSaidaNf, new { empresa = empresa, revenda = revenda, tipoTransacaoE = tipoTransacao, numOs = nota, chassi = chassi}, null, null, default(System.Data.CommandType?), false);

                // modelo is reused here: its model code is replaced by the full description text
                // that becomes the exit note line.
                modelo = $"Modelo: {modelo} - {DesModelo}\n" +
                            $"                            Chassi: {chassi} Placa: {placa}\n" +
                            $"                            Cor: {cor} - {desCor}";

                // The entry note number, series and date are appended only when that entry note
                // was found.
                if (finalBuscaDadosSaidaNf != null)
                {
                    modelo = modelo +
                                 $"\n                                 N.F. DE ENTRADA No. {finalBuscaDadosSaidaNf.NroNotaNF}\n" +
                                 $"                                 Série: {finalBuscaDadosSaidaNf.SerieNF}\n" +
                                 $"                                 De: {finalBuscaDadosSaidaNf.DtaEntradaSaida}";
                }

                // Appends the order number that the vehicle query returned.
                if (!string.IsNullOrEmpty(nroOs.ToString()))
                {
                    modelo = modelo + $"\n                                 Da O.S.: {nroOs}";
                }

            } else
            {
                // Entry layout of the same vehicle description, with chassis, plate and colour on
                // separate lines.
                modelo = $"{modelo} - {DesModelo}\n" +
                             $"                            Chassi: {chassi}\n" +
                             $"                            Placa: {placa}\n" +
                             $"                            Cor: {cor} - {desCor}";

                if (!string.IsNullOrEmpty(numeroOs.ToString()))
                {
                    // Appends the service order number text read from the attendance.
                    modelo = modelo +"\n                                 O.S.: " + NroOs;
                }
                else if(!string.IsNullOrEmpty(nroOs.ToString()))
                {
                    modelo = modelo + $"\n                                     Da O.S.: {nroOs}";
                }
            }

            // The second argument picks the exit ('S') or entry ('E') form; the form number is
            // turned into a series code only on the billed path.
            if (entradaSaida == "S")
            {
                serie = gerRevendaModulo.BuscaFormularioNotas(empresa, revenda, 'S', 'L').FormularioNota;
            } else
            {
                serie = gerRevendaModulo.BuscaFormularioNotas(empresa, revenda, 'E', 'L').FormularioNota;
            }

            // Both operation numbers are reserved before the transaction opens; they link the
            // header to FAT_OPERACAO, GER_OPERACAO and FAT_OPERACAO_CONDICAO.
            brirazoOperacao = funcoes.BuscaProximoNumero(empresa, revenda, "FAT_OPERACAO", "OPERACAO", 1, "", 0);
            Operacao = funcoes.BuscaProximoNumero(empresa, revenda, "GER_OPERACAO", "OPERACAO", 1, "", 0);

            // The new contact is created for the customer and department read from the order, with
            // a fixed description and origin 'E'.
            BuscaPxContatoModel buscaPxContato = new BuscaPxContatoModel()
            {
                Empresa = empresa,
                Revenda = revenda,
                Departamento = departamento.GetValueOrDefault(0),
                Cliente = clienteDL,
                Usuario = usuario,
                DesContato = "ENTRADA/SAÍDA VEÍCULOS OFICINA",
                Origem = 'E'
            };

            // Called before trans exists and without a transaction argument, so the contact insert
            // is not part of the transaction opened below.
            novoContato = BuscaPxContato(buscaPxContato);

            // "R" builds a billed note (status F) with the real series. Its number is the service
            // order number when no NFOS number was reserved, otherwise the reserved number:
            // numeroOs 0 and NroOs "1234" give "1234", and numeroOs 57 gives "57". The vehicle
            // value also goes to the "other" amount.
            if(geraNFVeiculoOS == "R")
            {
                lcOS = funcoesGeraisOficinaModulo.BuscaSerieNota(empresa, revenda, serie);

                if (numeroOs == 0)
                {
                    numeroLote = NroOs;
                }
                else
                {
                    numeroLote = numeroOs.ToString();
                }
                
                verFaturado = "F";
                valorOutras = valorVeiculo;
            }
            else
            {
                lcOS = "DL";
                numeroLote = novoContato.ToString();
                verFaturado = "A";
                valorOutras = 0;
            }

            // Every write from here to the end passes trans, so the commit or rollback below
            // covers all of them.
            IDbTransaction trans = DbContext.IniciaTransacao();

            // Nova Operação (FAT_OPERACAO)
            try
            {
                // Registers the reserved fiscal operation number with the current time.
                DbContext.Execute(" insert into FAT_OPERACAO (EMPRESA, REVENDA, OPERACAO, DTA_OPERACAO)\n" +
                                      "            values (:empresa, :revenda, :fatOperacao, :dtaProcessamento)", new
                                      {
                                          empresa = empresa,
                                          revenda = revenda,
                                          fatOperacao = brirazoOperacao,
                                          dtaProcessamento = DateTime.Now
                                      }, trans);
            } catch (Exception)
            {
                // The error is dropped and only flagged; the remaining steps still run, and the
                // rollback at the end undoes whatever succeeded.
                sucessoTran = false;
            }
            
            // Nova Operação do Usuario (GER_OPERACAO)
            try
            {
                // Registers the user operation under a fixed description.
                DbContext.Execute(" insert into GER_OPERACAO\n" +
                                      "                 (EMPRESA, REVENDA, OPERACAO, DTA_OPERACAO, DES_OPERACAO, USUARIO)\n" +
                                      "            values\n" +
                                      "                 (:empresa, :revenda, :operacao, :dtaProcessamento, \n" +
                                      "                  'N.F.ENT/SAÍDA VEÍCULO OFICINA', :usuario)", new
                                      {
                                          empresa = empresa,
                                          revenda = revenda,
                                          operacao = Operacao,
                                          dtaProcessamento = DateTime.Now,
                                          usuario = usuario
                                      }, trans);
            } catch (Exception)
            {
                sucessoTran = false;
            }

            try
            {
                // Note header keyed by transaction type, note number, series and counter 0. The
                // vehicle value fills both the note total and the merchandise total, and
                // MODALIDADE, VIA_TRANSPORTE, CANCELAR and INTEGRACAO_LIVRO_FISCAL are fixed
                // literals.
                DbContext.Execute("INSERT INTO FAT_MOVIMENTO_CAPA\n" +
                                         "            (EMPRESA, REVENDA, TIPO_TRANSACAO, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL,\n" +
                                         "             CONTADOR, DTA_ENTRADA_SAIDA, DTA_DOCUMENTO, MODALIDADE, STATUS, VIA_TRANSPORTE,\n" +
                                         "             FATOPERACAO, CLIENTE, DEPARTAMENTO, OPERACAO, USUARIO, CONTATO, TOT_NOTA_FISCAL,\n" +
                                         "             TOT_MERCADORIA, CANCELAR, INTEGRACAO_LIVRO_FISCAL, VAL_OUTROS_ICMS, UF_CLIENTE, CAIXA)\n" +
                                         "             values\n" +
                                         "            (:empresa, :revenda, :tipoTransacao, :numeroNota, :serie, :contador, :dtaProcessamento,\n" +
                                         "             :dtaProcessamento, 'V', :status, '1', :fatOperacao, :clienteDL, :departamento, :operacao,\n" +
                                         "             :usuario, :novoContato, :valorVeiculo, :valorVeiculo, 'C', 'S', :valorOUtras, :ufCliente, :caixaUsuarioRevenda)", new
                                         {
                                             empresa = empresa,
                                             revenda = revenda,
                                             tipoTransacao = strTipoTransacaoEnt,
                                             numeroNota = numeroLote,
                                             serie = lcOS,
                                             contador = contador,
                                             dtaProcessamento = DateTime.Now,
                                             status = verFaturado,
                                             fatOperacao = brirazoOperacao,
                                             clienteDL = clienteDL,
                                             departamento = departamento,
                                             operacao = Operacao,
                                             usuario = usuario,
                                             novoContato = novoContato,
                                             valorVeiculo = valorVeiculo.ToString().Replace(',', '.'),
                                             valorOUtras = valorOutras,
                                             ufCliente = ufEntrega,
                                             caixaUsuarioRevenda = caixaUsuarioRevenda
                                         }, trans);
            } catch (Exception)
            {
                // The failure is only flagged, as in the other write steps.
                sucessoTran = false;
            }

            try
            {
                // Single line item (ORDEM lcTo, quantity 1) carrying the vehicle value, CFOP and
                // tax code. NRO_OS_NFESV is the column the duplicate check reads, so this row is
                // what stops the note from being generated twice.
                DbContext.Execute("INSERT INTO FAT_MOVIMENTO_DESC_LIVRE\n" +
                                         "                 (EMPRESA, REVENDA, TIPO_TRANSACAO, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL,\n" +
                                         "                  CONTADOR, ORDEM, DESCRICAO, QUANTIDADE, VAL_TOTAL_NOTA_ITEM, CODFISCAL_OPERACAO,\n" +
                                         "                  CODIGO_TRIBUTACAO, TIPO, VAL_OUTROS, NRO_OS_NFESV, POSICAO_FISCAL,\n" +
                                         "                  INCIDE_IRRF, COD_EAN_GTIN, COD_EAN_TRIB_GTIN, CHASSI_OS_NFESV)\n" +
                                         "                  values\n" +
                                         "                 (:empresa, :revenda, :tipoTransacao, :numeroNota, :serie, :contador, :lcTo,\n" +
                                         "                  :produto, '1', :valorVeiculo, :cfOP, :codTributacao, 'I', :valorOutras, :numOs,\n" +
                                         "                  :posicaoFiscalV, 'N', :codEANGTIN, :codEANTtribGTIN, :chassi)", new
                                         {
                                             empresa = empresa,
                                             revenda = revenda,
                                             tipoTransacao = strTipoTransacaoEnt,
                                             numeroNota = numeroLote,
                                             serie = lcOS,
                                             contador = contador,
                                             lcTo = lcTo,
                                             produto = entradaSaida == "S" ? modelo : observacao,
                                             valorVeiculo = valorVeiculo.ToString().Replace(",", "."),
                                             cfOP = codCFOPEnt,
                                             codTributacao = codTribEnt,
                                             valorOutras = valorOutras,
                                             numOs = nota,
                                             posicaoFiscalV = posicaoFiscal,
                                             codEANGTIN = codEanGTIN,
                                             codEANTtribGTIN = codEanTribGTIN,
                                             chassi = chassi
                                         }, trans);
            } catch (Exception)
            {
                sucessoTran = false;
            }

            // On the billed path, the original attendance records which NFOS number was used; the
            // service order number, converted with ToInt, stands in when none was reserved.
            if (geraNFVeiculoOS == "R")
            {
                if (numeroOs == 0)
                {
                    numeroOs = nota.ToInt();
                }

                try
                {
                    // Updates the attendance passed as contato, not the new contact.
                    DbContext.Execute("UPDATE OFI_ATENDIMENTO SET NUMERACAO_NFOS = :numeroOs\n" +
                                              "            where EMPRESA = :empresa\n" +
                                              "            and REVENDA = :revenda\n" +
                                              "            and CONTATO = :contato", new
                                              {
                                                  numeroOs = numeroOs,
                                                  empresa = empresa,
                                                  revenda = revenda,
                                                  contato = contato
                                              }, trans);
                } catch (Exception)
                {
                    sucessoTran = false;
                }
            }

            try
            {
                // Payment condition for the fiscal operation: one installment (CONTADOR '1') for
                // the full vehicle value in the user's cashier.
                DbContext.Execute("INSERT INTO FAT_OPERACAO_CONDICAO\n" +
                                              "            (EMPRESA, REVENDA, OPERACAO, CONDICAO, CONTADOR, VAL_OPERACAO_CONDICAO, CAIXA)\n" +
                                              "            values\n" +
                                              "            (:empresa, :revenda, :fatOperacao, :condPagto, '1', :valorVeiculo, :caixa)", new
                                              {
                                                  empresa = empresa,
                                                  revenda = revenda,
                                                  fatOperacao = brirazoOperacao,
                                                  condPagto = condicaoPagtoEnt,
                                                  valorVeiculo = valorVeiculo.ToString().Replace(",", "."),
                                                  caixa = caixaUsuarioRevenda
                                              }, trans);
            } catch (Exception)
            {
                sucessoTran = false;
            }

            try
            {
                // Payment form for the new contact: condition from the parameters, one day, the
                // full value at 100 percent.
                DbContext.Execute("insert into OFI_FORMA_PAGAMENTO \n" +
                                              "            (EMPRESA, REVENDA, CONTATO, CONTADOR, CONDICAO, NRO_DIAS, VALOR, PERCENTUAL)\n" +
                                              "            values\n" +
                                              "            (:empresa, :revenda, :novoContato, '1', :condPagto, '1', :valorVeiculo, '100')", new
                                              {
                                                  empresa = empresa,
                                                  revenda = revenda,
                                                  novoContato = novoContato,
                                                  condPagto = condicaoPagtoEnt,
                                                  valorVeiculo = valorVeiculo.ToString().Replace(",", ".")
                                              }, trans);
            } catch (Exception)
            {
                sucessoTran = false;
            }

            // The billed path records the note against the chassis and order; the "EV" row written
            // on entry is what a later exit note looks up.
            if (geraNFVeiculoOS == "R")
            {
                try
                {
                    DbContext.Execute("insert into OFI_FICHA_MOVIMENTO\n" +
                                      "                (CHASSI, EMPRESA, REVENDA, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL, \n" +
                                      "                 CONTADOR, TIPO_TRANSACAO, NRO_OS, OBSERVACAO, TIPO_NF_OS)\n" +
                                      "                values\n" +
                                      "                (:chassi, :empresa, :revenda, :numeroNota, :serie, :contador, :tipoTransacao,\n" +
                                      "                 :numOs, :observacao, :tipoNfOS)", new
                                      {
                                          chassi = chassi,
                                          empresa = empresa,
                                          revenda = revenda,
                                          numeroNota = numeroLote,
                                          serie = lcOS,
                                          contador = contador,
                                          tipoTransacao = strTipoTransacaoEnt,
                                          numOs = nota,
                                          observacao = obsInterna,
                                          tipoNfOS = origem
                                      }, trans);

                } catch (Exception)
                {
                    sucessoTran = false;
                }

            }
            else
            {
                // On the open path, any pending 'X' cashier row for the new contact is removed
                // first so that the insert below leaves exactly one.
                var verificaFrenteDeCaixaOficina = $"SELECT CAIXA from FAT_FRENTE_CAIXA\n" +
                                              $"                                                       where EMPRESA = :empresa\n" +
                                              $"                                                         and REVENDA = :revenda\n" +
                                              $"                                                         and CONTATO = :novoContato\n" +
                                              $"                                                         and TIPO_OS = 'X'";

                var finalVerificaFrenteDeCaixa = DbContext.Obter<string>(verificaFrenteDeCaixaOficina, new { empresa = empresa, revenda = revenda, novoContato = novoContato }, null, null, default(System.Data.CommandType?), false);

                // The delete runs only when such a row exists.
                if (finalVerificaFrenteDeCaixa != null)
                {
                    try
                    {
                        DbContext.Execute("delete from FAT_FRENTE_CAIXA\n" +
                                                      "                   where EMPRESA = :empresa\n" +
                                                      "                     and REVENDA = :revenda\n" +
                                                      "                     and CONTATO = :novoContato \n" +
                                                      "                     and TIPO_OS = 'X'", new
                                                      {
                                                          empresa = empresa,
                                                          revenda = revenda,
                                                          novoContato = novoContato
                                                      }, trans);
                    } catch (Exception)
                    {
                        sucessoTran = false;
                    }
                }
            }

            // Coloca na tabela de frente de caixa.
            try
            {
                // Queues the note at the cashier as a pending ('P') entry of type 'X', with the
                // transaction type and its operation type.
                DbContext.Execute(" INSERT INTO FAT_FRENTE_CAIXA \n" +
                                                    "            (EMPRESA, REVENDA, CONTATO, ORIGEM, SITUACAO, TIPO_OS, TIPO_TRANSACAO,\n" +
                                                    "            TIPO_OPERACAO, SEGURADORA, CAIXA)\n" +
                                                    "            values\n" +
                                                    "            (:empresa, :revenda, :novoContato, 'L', 'P', 'X', :tipoTransacao,\n" +
                                                    "            :tipoOperacao, 'N', :caixa)", new
                                                    {
                                                        empresa = empresa,
                                                        revenda = revenda,
                                                        novoContato = novoContato,
                                                        tipoTransacao = strTipoTransacaoEnt,
                                                        tipoOperacao = strTipoTransOficina,
                                                        caixa = caixaUsuarioRevenda
                                                    }, trans);
            } catch (Exception)
            {
                sucessoTran = false;
            }

            // Applies the same fallback to the service order number on the open path, before the
            // attendance row stores it.
            if (numeroOs == 0)
            {
                numeroOs = nota.ToInt();
            }

            try
            {
                // Creates an attendance for the new contact in situation '9', issued and billed to
                // the same customer and tagged with the NFOS number.
                DbContext.Execute(" insert into OFI_ATENDIMENTO \n" +
                                          "            (EMPRESA, REVENDA, CONTATO, ORIGEM, SITUACAO, USUARIO,\n" +
                                          "             BRIRAZO_SOLICITACAO, CLIENTE_EMISSAO_NF, CLIENTE_FATURAMENTO,\n" +
                                          "             NUMERACAO_NFOS, DTA_AGENDAMENTO)\n" +
                                          "            values\n" +
                                          "            (:empresa, :revenda, :novoContato, 'L', '9', :usuario,\n" +
                                          "             1, :clienteDL, :clienteDL, :numeroOs, :dtaProcessamento)", new
                                          {
                                              empresa = empresa,
                                              revenda = revenda,
                                              novoContato = novoContato,
                                              usuario = usuario,
                                              clienteDL = clienteDL,
                                              numeroOs = numeroOs,
                                              dtaProcessamento = DateTime.Now
                                          }, trans);
            } catch (Exception)
            {
                sucessoTran = false;
            }

            // A single failed step makes every write above roll back.
            if (sucessoTran)
            {
                DbContext.FazCommit(trans);
            }
            else
            {
                DbContext.FazRollback(trans);
            }
        }

        /// <summary>
        /// Reserves the next CAC_CONTATO number, reads the contact classification from the workshop
        /// parameters and inserts the contact, returning the new number. BuscaProxNumeroTran
        /// selects the transactional number lookup, which receives transacao; the parameter query
        /// and the insert also run on transacao, which is null when the caller passes none. Any
        /// insert failure is rethrown as a BeltaroException with status 500 and only the original
        /// message.
        /// </summary>
        public int BuscaPxContato(BuscaPxContatoModel buscaPxContato, IDbTransaction? transacao = null)
        {
            MelveLin.Geral.FuncoesGerais funcoes = new MelveLin.Geral.FuncoesGerais(DbContext);
            int contato = 0;
            long? lcTipoContato = null;
            long? strSubTipoContato = null;
            int? intFormaContato = null;

            string? strOrigemTrafego = null;
            // busca pr numero de contato
            if (!buscaPxContato.BuscaProxNumeroTran)
            {
                contato = funcoes.BuscaProximoNumero(buscaPxContato.Empresa, buscaPxContato.Revenda, "CAC_CONTATO", "CONTATO", 1, "", 0);
            }
            else
            {
                contato = funcoes.BuscaProximoNumeroTran(buscaPxContato.Empresa, buscaPxContato.Revenda, "CAC_CONTATO", "CONTATO", 1, "", 0, transacao);
            }

            // Dados do parametro da oficina (OFI_PARAMETRO).
            DadosOfiParametroAux dadosOfiParamAux = DbContext.Obter<DadosOfiParametroAux>(@"select TIPO_CONTATO TipoContato,
                                                                 SUB_TIPO_CONTATO SubTipoContato,
                                                                 FORMA_CONTATO FormaContato,
                                                                 ORIGEM_TRAFEGO OrigemTrafego
                                                            from OFI_PARAMETRO
                                                           where EMPRESA = :Empresa
                                                             and REVENDA = :Revenda", buscaPxContato, transacao);

            // Without a parameter row the type, subtype and form of contact are inserted as null.
            if (dadosOfiParamAux != null)
            {
                lcTipoContato = dadosOfiParamAux.TipoContato;
                strSubTipoContato = dadosOfiParamAux.SubTipoContato;
                intFormaContato = dadosOfiParamAux.FormaContato;
                strOrigemTrafego = dadosOfiParamAux.OrigemTrafego.ToString();
            }

            // The contact is written closed ('F') and passive ('P'), with the requesting user as
            // opener, original forwardee and current forwardee.
            try
            {
                // Grava o novo contato na tabela CAC_CONTATO.
                DbContext.Execute(@" insert into CAC_CONTATO
                          (EMPRESA, REVENDA, CONTATO, DTA_CONTATO, SITUACAO, DES_CONTATO,
                          ATIVO_PASSIVO, DEPARTAMENTO, TIPO_CONTATO, SUB_TIPO_CONTATO, USUARIO_ABRIU,
                          USUARIO_ENCAMINHADO_ORIGINAL, USUARIO_ENCAMINHADO, CLIENTE, FORMA_CONTATO, ORIGEM)
                          values
                          (:Empresa, :Revenda, :contato, :dtaContato, 'F', :DesContato, 'P',
                           :Departamento, :tipoContato, :subTipoContato, :Usuario, :Usuario, :Usuario, :Cliente, :formaContato, :Origem)", new
                {
                    buscaPxContato.Empresa,
                    buscaPxContato.Revenda,
                    contato = contato,
                    dtaContato = funcoes.DataHoraBD(transacao),
                    buscaPxContato.DesContato,
                    buscaPxContato.Departamento,
                    tipoContato = lcTipoContato,
                    subTipoContato = strSubTipoContato,
                    buscaPxContato.Usuario,
                    buscaPxContato.Cliente,
                    formaContato = intFormaContato,
                    buscaPxContato.Origem
                }, transacao);

                // Returned only after the insert succeeds; the caller uses it as note number,
                // cashier contact and attendance contact.
                return contato;
            } catch (Exception ex)
            {
                // Only the message is kept, so the inner exception and its stack trace do not
                // reach the caller.
                throw new BeltaroException(ex.Message, null, 500);
            }
        }
    }
}
