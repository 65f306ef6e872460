/*
 * Copies one workshop service order from the shop's operational tables into the ITC_ integration
 * tables. It writes the vehicle, then the customer with its contacts, then, for each service type
 * on the order, a header row with its part, labour and kit lines. AtualizaSinDrabetix gathers the
 * dealer number and the order's data into locals and writes the vehicle, then calls the local
 * functions GravaCadastroCliente and InsereITCSIN. InsereITCSIN calls GravaPecasOS, GravaServicos
 * and GravaKits once per header, and GravaKits calls RetornaValorKit to price each package. The
 * local functions read and reassign the outer method's locals, among them comando, aux and
 * dtaFechamento, so the order of these calls matters, and new keys are taken as the current table
 * maximum plus one.
 */
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Oficina.Modulo
{
    public partial class FuncoesGeraisOficinaModulo : BaseModulo
    {
        /// <summary>
        /// Copies one service order into the integration tables in a fixed order: vehicle, then
        /// customer, then one header per service type with its parts, labour and kits. The outer
        /// catch swallows every exception, so any failure ends the copy with no signal to the
        /// caller. Rows already written by earlier steps stay in place, because this method opens
        /// no transaction.
        /// </summary>
        public void AtualizaSinDrabetix(string Empresa, string Revenda, string NroOS)
        {
            // Holds the customer's document as the order query returns it: the CPF as text when
            // the customer has one, otherwise the CNPJ. It is written into the CPF_CNPJ column of
            // every header, and an empty value is sent there as null.
            string cpfCNPJ = "";
            // Shared slot for SQL text. The outer method and every local function assign it just
            // before running a statement, so no statement relies on text left over from an earlier
            // step. Any new step must also assign it before it executes.
            string comando = "";
            // Attendance key of the order. After the order query, it replaces NroOS as the filter
            // in the vehicle query, the header query and every line query. The local line writers
            // receive it converted to a string.
            int contato = 0;
            // Customer number taken from the order's contact row. GravaCadastroCliente receives it
            // as its parameter and uses it to read FAT_CLIENTE and FAT_CLIENTE_EMAIL.
            int Cliente = 0;
            // Prefixed dealer number. It is written to every header and is used together with
            // NroOS to read back the ID of each header just inserted.
            string numeroDn = "";
            // Vehicle ID in ITC_VEICULO. It stays -1 when no vehicle was found or created, and the
            // check before the customer step stops the copy in that case.
            int veiculoSIN = 0;
            // Factory booking number. It is copied into each header's ID_SIN, and only when it is
            // positive.
            int agendaSIN = 0;

            // The consultant name and CPF come from an outer join on FAT_VENDEDOR, so both can
            // stay empty when the attendance names no matching seller. Empty values reach the
            // header as null.
            string nomeConsultor = "";
            string cpfConsultor = "";
            // Declared nullable so that the header parameter can carry null. The value reaches the
            // header only when fop ends as "F".
            DateTime? dtaFechamento;
            // Creation date of every header of this order, taken from the order's issue date.
            DateTime? dtaCriacao;
            // Builds the model-year text that is written to ANOMODELO on both the update and the
            // insert path.
            string g = "";
            // Scratch text for the next free ID, first in ITC_VEICULO and later in ITC_SIN.
            // RetornaValorKit declares its own aux, which shadows this one, so pricing a kit
            // leaves this value untouched.
            string aux = "";

            // The local functions are called from inside this block. An exception thrown in any of
            // them, even halfway through one header's lines, therefore also ends the whole copy
            // here.
            try
            {
                // Only the dealer-number parameter of this company and branch is read. Without it
                // no header could be identified in the integration tables.
                string numeroDni = DbContext.ExecuteScalar<string>(@"Select NUMERO_DN 
                                                                       from NIS_PARAMETRO 
                                                                       where EMPRESA = :Empresa
                                                                         and REVENDA = :Revenda ",
                                                                       new
                                                                       {
                                                                           Empresa,
                                                                           Revenda
                                                                       });

                // A null or empty result, which includes the case of no parameter row at all,
                // takes the early return below.
                if (!string.IsNullOrEmpty(numeroDni))
                {
                    // The stored dealer number is sent with "076" in front. For example, a stored
                    // "1234" becomes "076" + "1234", that is "0761234".
                    numeroDn = "076" + numeroDni;
                }
                else
                {
                    // Leaves before the order is read and before any write, so a branch without a
                    // dealer number has nothing copied at all.
                    return;
                }

                // Collects what every header of the order needs. The inner joins require the
                // order's contact, attendance and customer rows to exist. The seller join is
                // outer, so a missing seller only blanks the consultant. The coalesce takes the
                // CPF, cast to text, first, and the CNPJ only when the customer has no CPF.
                comando = @"Select CC.CLIENTE,                                                           
                                   CC.CONTATO,                                                          
                                   OOS.DTA_EMISSAO,                                                     
                                   FV.NOME NOME_CONSULTOR,                                              
                                   FV.CPF CPF_CONSULTOR,                                                
                                   OA.AGENDAMENTO_FABRICA,                                              
                                   coalesce(cast(FPF.CPF as varchar (14)), FPJ.CGC) CPFCNPJ,            
                                   OOS.DTA_ENCERRAMENTO                                                 
                              from OFI_ORDEM_SERVICO OOS                                                
                            inner join CAC_CONTATO CC on (CC.EMPRESA = OOS.EMPRESA                      
                                                     and  CC.REVENDA = OOS.REVENDA                      
                                                     and  CC.CONTATO = OOS.CONTATO )                    
                            inner join OFI_ATENDIMENTO OA on (OA.EMPRESA = OOS.EMPRESA                  
                                                         and  OA.REVENDA = OOS.REVENDA                  
                                                         and  OA.CONTATO = OOS.CONTATO)                 
                            inner join FAT_CLIENTE FC on (FC.CLIENTE = CC.CLIENTE)                      
                            left outer join FAT_PESSOA_FISICA FPF on (FPF.CLIENTE = FC.CLIENTE)         
                            left outer join FAT_PESSOA_JURIDICA FPJ on (FPJ.CLIENTE = FC.CLIENTE)       
                            left outer join (select NOME,                                               
                                                    CPF,                                                
                                                    EMPRESA,                                            
                                                    REVENDA,                                            
                                                    VENDEDOR                                            
                                               from FAT_VENDEDOR) FV on (FV.EMPRESA  = OA.EMPRESA       
                                                                    and  FV.REVENDA  = OA.REVENDA       
		                                                                            and  FV.VENDEDOR = OA.VENDEDOR)     
                            where OOS.EMPRESA = :Empresa
                              and OOS.REVENDA = :Revenda
                              and OOS.NRO_OS  = :NroOS ";

                // The order is expected to return exactly one row. CONTATO read from it is the key
                // that every later query uses in place of the order number.
                IDictionary<string, object> dr = DbContext.ToDictionary(comando, new { Empresa, Revenda, NroOS });

                // Both keys are parsed from text because the dictionary holds raw column values.
                // contato is later passed as a query parameter and, converted back to a string, to
                // the line writers.
                contato = dr["CONTATO"].ToString().ToInt();
                // Kept until the customer step, which runs only after the vehicle has been
                // written.
                Cliente = dr["CLIENTE"].ToString().ToInt();
                // A factory booking that is not numeric becomes -1. Later only values above zero
                // are written as ID_SIN, so -1 ends up as null.
                agendaSIN = CNPUtils.IsNumber(dr["AGENDAMENTO_FABRICA"].ToString()) ? dr["AGENDAMENTO_FABRICA"].ToString().ToInt() : -1;

                // Copied as text. An empty value is later sent to the header as null.
                cpfCNPJ = dr["CPFCNPJ"].ToString();
                // Both dates are kept from here. The closing date may be replaced later by an
                // invoice date when the order counts as closed.
                dtaCriacao = dr["DTA_EMISSAO"].ToString().ToDateTime();
                // The consultant fields stay empty when the outer join to FAT_VENDEDOR found no
                // seller for the attendance.
                nomeConsultor = dr["NOME_CONSULTOR"].ToString();
                cpfConsultor = dr["CPF_CONSULTOR"].ToString();
                // This is the order's own closing date. InsereITCSIN replaces it only when an open
                // order is treated as closed through a cancelled invoice.
                dtaFechamento = dr["DTA_ENCERRAMENTO"].ToString().ToDateTime();

                // Reads the vehicle of the order's attendance. The attendance and the follow-up
                // sheet are joined by chassis, and the colour text comes from VEI_COR for the
                // sheet's company and colour code. The brand name is reached through the model's
                // family and GER_MARCA. A model with no family row drops out of the inner join.
                comando = @"Select  OFS.ANO_FABRICACAO ANOFABRICACAO,  
                                    OFS.ANO_MODELO ANOMODELO,  
	                                OA.CHASSI,                                                 
                                   (Select DES_COR from VEI_COR where EMPRESA = OFS.EMPRESA and COR = OFS.COR ) COR,  
  	                                VM.DES_MODELO MODELO,                                    
					                VM.MARCA,                                                   
	                                OFS.PLACA,                                                
	                                OFS.KM_ATUAL KM                                           
                               from OFI_ATENDIMENTO OA                                       
                              inner join OFI_FICHA_SEGUIMENTO OFS                            
                                 on (OA.CHASSI = OFS.CHASSI)     
                              inner join (Select VM.EMPRESA,                                   
                                                 VM.MODELO,                                    
					                             VM.DES_MODELO,                                        
					                             (Select NOME_MARCA                                    
					                                from GER_MARCA                                   
					                                where MARCA = VF.MARCA ) MARCA                      
					                            from VEI_MODELO VM                                        
					                            inner join VEI_FAMILIA VF on (VF.EMPRESA = VM.EMPRESA     
					                                                    and VF.FAMILIA = VM.FAMILIA)        
					                        ) VM on (VM.EMPRESA = OFS.EMPRESA and VM.MODELO = OFS.MODELO)
                              where OA.EMPRESA = :Empresa
                                and OA.REVENDA = :Revenda
                                and OA.CONTATO = :contato ";

                // One row is read, and every later dre[...] lookup assumes these column aliases.
                // The chassis found here is also the key used to find or create the vehicle.
                IDictionary<string, object> dre = DbContext.ToDictionary(comando, new { Empresa, Revenda, contato });

                // The coalesce turns "chassis not yet in ITC_VEICULO" into -1. The positive test
                // at the if below then chooses between updating the existing vehicle and inserting
                // a new one.
                string chassi = DbContext.ExecuteScalar<string>(@"select coalesce(max(ID_VEICULO),-1) ID_VEICULO 
                                                                    from ITC_VEICULO 
                                                                   Where CHASSI = :Chassi ",
                                                                new { Chassi = dre["CHASSI"]?.ToString() });
                // Reset so that only a positive ID, whether found or inserted below, lets the copy
                // continue.
                veiculoSIN = -1;
                // Emptied before the year text is built from the two year columns.
                g = "";

                // Only a value of exactly four characters counts as a year. When the column is
                // null, the null-conditional chain compares null with 4, which is false, so a null
                // year is skipped, not thrown on.
                if (dre["ANOFABRICACAO"]?.ToString().Length == 4)
                {
                    g = dre["ANOFABRICACAO"]?.ToString();
                }

                // The model year is appended after a slash, or used alone when the manufacture
                // year was not usable. For example, 2019 and 2020 give "2019/2020", a missing
                // manufacture year with 2020 gives "2020", and neither year leaves an empty
                // string.
                if (dre["ANOMODELO"]?.ToString().Length == 4)
                {
                    if (!string.IsNullOrEmpty(g))
                    {
                        // Here both years were usable, so the text takes the form
                        // "manufacture/model".
                        g = g + "/" + dre["ANOMODELO"]?.ToString();
                    }
                    else
                    {
                        // Here only the model year was usable, so it stands alone without a slash.
                        g = dre["ANOMODELO"]?.ToString();
                    }
                }


                // The lookup returns the ID as text, so it is parsed first. Both -1 and any other
                // non-positive value fall to the insert branch.
                if (!string.IsNullOrEmpty(chassi) && chassi.ToInt() > 0)
                {
                    // The existing row keeps its ID and chassis. Only the descriptive columns are
                    // rewritten.
                    veiculoSIN = chassi.ToInt();

                    // Overwrites every descriptive column with the current values, so a column
                    // that is now empty becomes null even if it held data before. VALOR is always
                    // cleared on this path.
                    comando = @"Update ITC_VEICULO 
                                   set  MARCA         = :Marca,
                                        MODELO        = :Modelo,
                                        ANOMODELO     = :anoModelo,
                                        COR           = :Cor,
                                        PLACA         = :Placa,
                                        VALOR         = null, 
                                        QUILOMETRAGEM = :Quilometragem
                                 where ID_VEICULO = :idVeiculo ";
                    // Empty values become null so that these columns are stored as NULL rather
                    // than as an empty string.
                    string marca = !string.IsNullOrEmpty(dre["MARCA"]?.ToString()) ? dre["MARCA"]?.ToString() : null;
                    // Model, colour, plate and mileage follow the same rule as the brand above,
                    // with empty text becoming null.
                    string modelo = !string.IsNullOrEmpty(dre["MODELO"]?.ToString()) ? dre["MODELO"]?.ToString() : null;
                    string cor = !string.IsNullOrEmpty(dre["COR"]?.ToString()) ? dre["COR"]?.ToString() : null;
                    string placa = !string.IsNullOrEmpty(dre["PLACA"]?.ToString()) ? dre["PLACA"]?.ToString() : null;
                    // Mileage travels as text, exactly as the query returned it.
                    string km = !string.IsNullOrEmpty(dre["KM"]?.ToString()) ? dre["KM"]?.ToString() : null;

                    // The year text g is sent as it is, so ANOMODELO receives an empty string, not
                    // null, when neither year was usable.
                    DbContext.Execute(comando, new { Marca = marca, Modelo = modelo, anoModelo = g, Cor = cor, Placa = placa, Quilometragem = km, idVeiculo = veiculoSIN });
                }
                else
                {
                    // An empty ITC_VEICULO yields no maximum, and in that case the new vehicle ID
                    // is "1".
                    aux = DbContext.ExecuteScalar<string>("Select max(ID_VEICULO) ID from ITC_VEICULO");

                    // A value made only of spaces counts as empty here, the same as null.
                    if (!string.IsNullOrEmpty(aux?.Trim()))
                    {
                        // For example, a current maximum of 41 gives the new ID "42".
                        aux = (aux.ToInt() + 1).ToString();
                    }
                    else
                    {
                        // Reached when ITC_VEICULO has no rows, so the first vehicle gets ID 1.
                        aux = "1";
                    }

                    // COD_GRUPO_MONTADORA is always inserted as null. VALOR is not in the column
                    // list, so on insert it takes whatever the table gives it.
                    comando = @"Insert Into ITC_VEICULO ( 
                                                ID_VEICULO, 
                                                COD_GRUPO_MONTADORA, 
                                                MARCA, 
                                                MODELO, 
                                                ANOMODELO, 
                                                COR, 
                                                CHASSI,
                                                PLACA,      
                                                QUILOMETRAGEM) 
                                                values ( :IdVeiculo, 
                                                        null, 
                                                        :Marca, 
                                                        :Modelo,
                                                        :AnoModelo, 
                                                        :Cor, 
                                                        :Chassi, 
                                                        :Placa, 
                                                        :Quilometragem) ";

                    // These conversions repeat the update path's rule that empty text becomes
                    // null, because the update branch's locals are not in scope here.
                    string marca = !string.IsNullOrEmpty(dre["MARCA"]?.ToString()) ? dre["MARCA"]?.ToString() : null;
                    string modelo = !string.IsNullOrEmpty(dre["MODELO"]?.ToString()) ? dre["MODELO"]?.ToString() : null;
                    string cor = !string.IsNullOrEmpty(dre["COR"]?.ToString()) ? dre["COR"]?.ToString() : null;
                    // Named chassi2 because chassi already holds the lookup result. An empty
                    // chassis is inserted as null here.
                    string chassi2 = !string.IsNullOrEmpty(dre["CHASSI"]?.ToString()) ? dre["CHASSI"]?.ToString() : null;
                    string placa = !string.IsNullOrEmpty(dre["PLACA"]?.ToString()) ? dre["PLACA"]?.ToString() : null;
                    // Mileage is inserted as text, or null when it is empty.
                    string km = !string.IsNullOrEmpty(dre["KM"]?.ToString()) ? dre["KM"]?.ToString() : null;

                    // A failed insert is swallowed here, which leaves veiculoSIN at -1. The check
                    // that follows then stops the copy before the customer and the headers are
                    // written.
                    try
                    {
                        // The new ID is passed as the text held in aux. The year text g is passed
                        // the same way as on the update path.
                        DbContext.Execute(comando, new { IdVeiculo = aux, Marca = marca, Modelo = modelo, AnoModelo = g, Cor = cor, Chassi = chassi2, Placa = placa, Quilometragem = km });

                        // The ID is read back by chassis.
                        veiculoSIN = DbContext.ExecuteScalar<string>(@"Select max(ID_VEICULO) ID from ITC_VEICULO Where CHASSI = :Chassi",
                                                                        new { Chassi = dre["CHASSI"].ToString() })
                                                                        .ToInt();
                    }
                    catch { }
                }

                // Every header row needs a vehicle ID, so nothing further is written without one.
                if (veiculoSIN <= 0)
                {
                    // Returning here also skips the customer, so an order whose vehicle could not
                    // be written leaves no customer or header rows from this run.
                    return;
                }

                // The customer is written before the headers, whose CPF_CNPJ column refers to it.
                GravaCadastroCliente(Cliente);

                // Runs last. It reads veiculoSIN, numeroDn, agendaSIN, cpfCNPJ, the consultant
                // fields and the two dates that were set above.
                InsereITCSIN();
            }
            catch
            {
            }


            // Writes one ITC_SIN header per row of the query below, then parts, labour and kits
            // for that header. This local function shares comando, aux, dtaFechamento and the
            // other locals of the outer method, so it changes dtaFechamento for every header that
            // follows.
            void InsereITCSIN()
            {
                // Merged service type of the row being written. It goes into both TIPO_OS and
                // STATUS_OS.
                string fim = "";
                // Service type of the first current row whose latest invoice was cancelled. It is
                // empty when no such row exists.
                string tipoServCanc = "";
                // Final status that decides whether a closing date is sent. It holds "F", "C" or
                // "A" after the checks below.
                string fop = "";
                // Header ID read back after each insert and passed, as text, to the three line
                // writers.
                int IDSin = 0;
                // The first part of the union lists each request with its current service type
                // (ANTERIOR 'N'). The second part adds a request's previous type (ANTERIOR 'S')
                // only when no request of the same order names this request's current type as its
                // previous one. Request status maps 8 to C, 9 to F and anything else to A. Order
                // status maps 9 to F, 7 to C and anything else to A. ULTIMA_NF_CANCELADA is 'S'
                // when the latest invoice for that order and service type has status C.
                comando = @"Select OS.NRO_SOLICITACAO, 
                                   OS.TIPO_SERVICO_OS, 'N' ANTERIOR, 
                                   case 
                                     when OS.SITUACAO = 8 then 
                                        cast('C' as varchar(1)) 
                                     when OS.SITUACAO = 9 then 
                                        cast('F' as varchar(1)) 
                                   else 
                                     cast('A' as varchar(1)) 
                                   end STATUS_SOLICITACAO, 
                                   case 
                                     when OOS.SITUACAO_OS = 9 then 
                                        cast('F' as varchar(1)) 
                                     when OOS.SITUACAO_OS = 7 then 
                                        cast('C' as varchar(1)) 
                                   else 
                                     cast('A' as varchar(1)) 
                                   end STATUSORDEMSERVICO, 
                                   case 
                                     when FMC.STATUS = 'C' then 
                                        cast('S' as varchar(1)) 
                                   else 
                                     cast('N' as varchar(1)) 
                                   end ULTIMA_NF_CANCELADA, 
                                   FMC.DTA_PROCESSAMENTO, 
                                   FMC.DTA_ENTRADA_SAIDA 
                              from OFI_SOLICITACAO OS 
                              inner join OFI_ORDEM_SERVICO OOS on (OOS.EMPRESA = OS.EMPRESA 
                                                               and OOS.REVENDA = OS.REVENDA 
                                                               and OOS.CONTATO = OS.CONTATO) 
                              left join (select FMC2.STATUS, 
                                                FMC2.DTA_PROCESSAMENTO, 
                                                FMC2.DTA_ENTRADA_SAIDA, 
                                                FMC2.TIPO_OS, 
                                                FMC2.CONTATO, 
                                                FMC2.EMPRESA, 
                                                FMC2.REVENDA 
                                          from FAT_MOVIMENTO_CAPA FMC2 
                                         where FMC2.DTA_PROCESSAMENTO = (select max(FMC3.DTA_PROCESSAMENTO) 
                                                                          from FAT_MOVIMENTO_CAPA FMC3 
                                                                         where FMC3.EMPRESA = FMC2.EMPRESA 
                                                                           and FMC3.REVENDA = FMC2.REVENDA 
                                                                           and FMC3.CONTATO = FMC2.CONTATO 
                                                                           and FMC3.TIPO_OS = FMC2.TIPO_OS) 
                                        )FMC on (FMC.EMPRESA = OOS.EMPRESA 
                                          and FMC.REVENDA = OOS.REVENDA 
                                          and FMC.CONTATO = OOS.CONTATO 
                                          and FMC.TIPO_OS = OS.TIPO_SERVICO_OS) 
                            where OS.EMPRESA = :Empresa
                              and  OS.REVENDA = :Revenda
                              and  OS.CONTATO = :Contato
                                                                            
                           union                                            
                                                                            
                           Select OS.NRO_SOLICITACAO, 
                                  OS.TIPO_SERVICO_OS_ANTERIOR TIPO_SERVICO_OS, 'S' ANTERIOR, 
                                  case 
                                    when OS.SITUACAO = 8 then
                                       cast('C' as varchar(1)) 
                                    when OS.SITUACAO = 9 then 
                                       cast('F' as varchar(1)) 
                                  else 
                                    cast('A' as varchar(1)) 
                                  end STATUS_SOLICITACAO, 
                                  case 
                                    when OOS.SITUACAO_OS = 9 then 
                                       cast('F' as varchar(1)) 
                                    when OOS.SITUACAO_OS = 7 then 
                                       cast('C' as varchar(1)) 
                                  else 
                                    cast('A' as varchar(1)) 
                                  end STATUSORDEMSERVICO, 
                                   case 
                                     when FMC.STATUS = 'C' then 
                                        cast('S' as varchar(1)) 
                                   else 
                                     cast('N' as varchar(1)) 
                                   end ULTIMA_NF_CANCELADA, 
                                   FMC.DTA_PROCESSAMENTO, 
                                   FMC.DTA_ENTRADA_SAIDA 
                              from OFI_SOLICITACAO OS 
                              inner join OFI_ORDEM_SERVICO OOS on (OOS.EMPRESA = OS.EMPRESA 
                                                              and OOS.REVENDA = OS.REVENDA 
                                                              and OOS.CONTATO = OS.CONTATO) 
                              left join (select FMC2.STATUS, 
                                               FMC2.DTA_PROCESSAMENTO,
                                                FMC2.DTA_ENTRADA_SAIDA, 
                                                FMC2.TIPO_OS, 
                                                FMC2.CONTATO, 
                                                FMC2.EMPRESA, 
                                                FMC2.REVENDA 
                                          from FAT_MOVIMENTO_CAPA FMC2 
                                         where FMC2.DTA_PROCESSAMENTO = (select max(FMC3.DTA_PROCESSAMENTO) 
                                                                          from FAT_MOVIMENTO_CAPA FMC3 
                                                                         where FMC3.EMPRESA = FMC2.EMPRESA 
                                                                           and FMC3.REVENDA = FMC2.REVENDA 
                                                                           and FMC3.CONTATO = FMC2.CONTATO 
                                                                           and FMC3.TIPO_OS = FMC2.TIPO_OS) 
                                        )FMC on (FMC.EMPRESA = OOS.EMPRESA 
                                          and FMC.REVENDA = OOS.REVENDA 
                                          and FMC.CONTATO = OOS.CONTATO 
                                          and FMC.TIPO_OS = OS.TIPO_SERVICO_OS) 
                           where OS.EMPRESA = :Empresa
                             and OS.REVENDA = :Revenda
                             and OS.CONTATO = :Contato
                             and OS.TIPO_SERVICO_OS_ANTERIOR is not null 
                             and not exists (Select OS2.TIPO_SERVICO_OS 
                                               from OFI_SOLICITACAO OS2 
                                               where OS2.EMPRESA = OS.EMPRESA 
                                                 and OS2.REVENDA = OS.REVENDA 
                                                 and OS2.CONTATO = OS.CONTATO 
                                                 and OS2.TIPO_SERVICO_OS_ANTERIOR = OS.TIPO_SERVICO_OS)";

                // The UNION drops rows that are identical in every column. The parameter object
                // carries contato from the outer method for the contact filter.
                List<IDictionary<string, object>> drh = DbContext.ToListDictionary(comando, new { Empresa, Revenda, contato });

                // With no rows, no header is written, and the vehicle and customer rows written
                // earlier stay in place.
                if (drh != null && drh.Count > 0)
                {
                    // Every row joins to the same order, so the first row's order status holds for
                    // all of them. It is the starting value of fop, which decides whether a
                    // closing date is sent.
                    fop = drh[0]["STATUSORDEMSERVICO"].ToString();
                    // An open order is treated as closed when a current service type has a
                    // cancelled latest invoice and no other current type still has an open
                    // request. The only exception is another type's invoice processed after the
                    // cancelled one, which keeps the order open.
                    if (drh[0]["STATUSORDEMSERVICO"].ToString() == "A")
                    {
                        // Selects the current-type rows whose latest invoice is cancelled. The
                        // first of them supplies tipoServCanc and its processing date.
                        List<IDictionary<string, object>> sqlAdicional = drh.ToList().Where(item => item["ULTIMA_NF_CANCELADA"].ToString() == "S" &&
                                                                                                     item["ANTERIOR"].ToString() == "N").ToList();
                        if (sqlAdicional != null && sqlAdicional.Count > 0)
                        {
                            // Only the first cancelled type is singled out. Any further cancelled
                            // type is compared below like every other type.
                            tipoServCanc = sqlAdicional[0]["TIPO_SERVICO_OS"].ToString();
                            // Processing date of that cancelled invoice, used as the reference in
                            // the date comparison below.
                            DateTime dtaProcDeref = sqlAdicional[0]["DTA_PROCESSAMENTO"].ToString().ToDateTime();
                            // Looks for a request of another current type that is still open.
                            // Finding one skips the rest of the block, so fop keeps the order
                            // status "A".
                            sqlAdicional = drh.ToList().Where(item => item["STATUS_SOLICITACAO"].ToString() == "A" &&
                                                                      item["ANTERIOR"].ToString() == "N" &&
                                                                      item["TIPO_SERVICO_OS"].ToString() != tipoServCanc).ToList();
                            // No other type has an open request, so the order becomes a candidate
                            // to count as closed.
                            if (sqlAdicional == null || sqlAdicional.Count <= 0)
                            {
                                // Collects every other current-type row, whose latest invoice
                                // dates are compared with the cancelled one.
                                sqlAdicional = drh.ToList().Where(item => item["TIPO_SERVICO_OS"].ToString() != tipoServCanc &&
                                                                          item["ANTERIOR"].ToString() == "N").ToList();
                                // Assumed closed until an invoice of another type is found that
                                // was processed later.
                                fop = "F";
                                foreach (var linhap in sqlAdicional)
                                {
                                    // For example, a cancelled invoice processed on the 10th
                                    // against another type's invoice on the 12th keeps fop at "A".
                                    // If that other invoice is from the 8th, fop stays "F".
                                    if (dtaProcDeref < linhap["DTA_PROCESSAMENTO"].ToString().ToDateTime())
                                    {
                                        // One later invoice is enough to keep the order open, so
                                        // the loop stops at the first one.
                                        fop = "A";
                                        break;
                                    }
                                }

                                // Still closed after the comparison, so the closing date is taken
                                // from the invoice, not from the order.
                                if (fop == "F")
                                {
                                    sqlAdicional = drh.ToList().Where(item => item["ULTIMA_NF_CANCELADA"].ToString() == "S" &&
                                                                              item["ANTERIOR"].ToString() == "N").ToList();
                                    // The closing date then comes from the entry or exit date of
                                    // the first cancelled invoice, not from the order itself.
                                    dtaFechamento = sqlAdicional[0]["DTA_ENTRADA_SAIDA"].ToString().ToDateTime();
                                }
                            }
                        }
                    }


                    // One header per row, including the rows for a previous service type, which
                    // get a header only.
                    foreach (IDictionary<string, object> dr1 in drh)
                    {
                        // Service types E and R are sent together as C. The Grava methods expand C
                        // back into 'E','R' when they select lines.
                        if (dr1["TIPO_SERVICO_OS"].ToString() == "E" || dr1["TIPO_SERVICO_OS"].ToString() == "R")
                        {
                            // For example, rows of type E and type R both get fim "C", while a row
                            // of any other type keeps its own letter.
                            fim = "C";
                        }
                        else
                        {
                            fim = dr1["TIPO_SERVICO_OS"].ToString();
                        }

                        // When ITC_SIN has no rows the new ID is "1". Each loop pass inserts one
                        // header.
                        aux = DbContext.ExecuteScalar<string>("Select max(Coalesce(ID,0))+1 ID from ITC_SIN");

                        // A blank result, which an empty ITC_SIN produces, falls through to "1".
                        if (!string.IsNullOrEmpty(aux?.Trim()))
                        {
                            // Trimmed because the text is used directly as the new ID.
                            aux = aux.Trim();
                        }
                        else
                        {
                            aux = "1";
                        }

                        // DTA_ATUALIZACAO_DMS, ID_SISDIA and TIPO_SERVICO_ANTERIOR are always
                        // inserted as null. DATA receives the time at which this run reaches the
                        // insert.
                        comando = @"Insert Into ITC_SIN 
                                    (ID, 
                                    NUMERO_DN, 
                                    TIPO, 
                                    ID_SIN, 
                                    STATUS,   
                                    DATA, 
                                    CPF_CNPJ, 
                                    CPF_CONSULTOR, 
                                    NOME_CONSULTOR, 
                                    ID_VEICULO, 
                                    DTA_CRIACAO, 
                                    DTA_ATUALIZACAO_DMS, 
                                    ID_SISDIA, 
                                    NRO_OS,       
                                    TIPO_OS, 
                                    TIPO_SERVICO_ANTERIOR, 
                                    STATUS_OS, 
                                    DTA_FECHAMENTO) 
                       Values ( 
                                    :ID,
                                    :NumeroDN,
                                    :Tipo,
                                    :IdSin,
                                    :Status,
                                    :Data,
                                    :CpfCNPJ,
                                    :CPFConsultor,
                                    :NomeConsultor,
                                    :IdVeiculo,
                                    :DtaCriacao,
                                    null,
                                    null,
                                    :NroOS,
                                    :TipoOS,
                                    null,
                                    :StatusOS,
                                    :DtaFechamento)";

                        // STATUS is always "A" and TIPO is always "O". The same merged type fim
                        // goes into both TIPO_OS and STATUS_OS. A closing date is sent only when
                        // fop ended as "F".
                        DbContext.Execute(comando, new
                        {
                            ID = aux,
                            NumeroDN = numeroDn,
                            Tipo = "O",
                            IdSin = (agendaSIN > 0 ? agendaSIN.ToString() : null),
                            Status = "A",
                            Data = DateTime.Now,
                            CpfCNPJ = (!string.IsNullOrEmpty(cpfCNPJ) ? cpfCNPJ : null),
                            CPFConsultor = (!string.IsNullOrEmpty(cpfConsultor) ? cpfConsultor : null),
                            NomeConsultor = (!string.IsNullOrEmpty(nomeConsultor) ? nomeConsultor : null),
                            IdVeiculo = (veiculoSIN != -1 ? veiculoSIN.ToString() : null),
                            DtaCriacao = dtaCriacao,
                            NroOS = (!string.IsNullOrEmpty(NroOS) ? NroOS : null),
                            TipoOS = (!string.IsNullOrEmpty(fim) ? fim : null),
                            StatusOS = (!string.IsNullOrEmpty(fim) ? fim : null),
                            DtaFechamento = (fop == "F" ? dtaFechamento : null)
                        });

                        // Reads back the largest header ID for this order and dealer number, which
                        // is the row just inserted. Parts, labour and kits are attached to it.
                        IDSin = DbContext.ExecuteScalar<string>(@"Select max(ID) ID 
                                                                    from ITC_SIN    
                                                                   Where NRO_OS = :NroOS
                                                                     and NUMERO_DN = :NumeroDN", new { NroOS, NumeroDN = numeroDn }).ToInt();

                        // Only rows for a current service type whose request is not cancelled get
                        // detail lines. Rows for a previous type get a header only.
                        if (dr1["ANTERIOR"].ToString() == "N" && dr1["STATUS_SOLICITACAO"].ToString() != "C")
                        {
                            // The raw service type is passed, not fim, so a row of type E selects
                            // only E lines. The C expansion in the line writers applies only to a
                            // request whose own type is C. Parts are written first, then labour,
                            // then kits, all under IDSin.
                            GravaPecasOS(Empresa, Revenda, contato.ToString(), IDSin.ToString(), dr1["TIPO_SERVICO_OS"].ToString());

                            // Labour lines for this header are numbered from 1, independently of
                            // any other header.
                            GravaServicos(Empresa, Revenda, contato.ToString(), IDSin.ToString(), dr1["TIPO_SERVICO_OS"].ToString());

                            // Kit items are drawn from the same order lines as the parts and
                            // labour above, so a line that belongs to a kit appears both as its
                            // own row and as a package item.
                            GravaKits(Empresa, Revenda, contato.ToString(), IDSin.ToString(), dr1["TIPO_SERVICO_OS"].ToString());
                        }
                    }
                }
            }

            // Computes a kit's public price and returns it as a string with a dot as the decimal
            // separator. With CALCULA_PRECO "S" or "A", the kit's own stored unit values are used.
            // Otherwise each service is priced from OFI_SERVICO, falling back to the default price
            // policy, and parts are priced at the current public stock price. An empty kit code
            // returns "0".
            string RetornaValorKit(string EmpresaAux, string RevendaAux, string kit)
            {
                // This local aux shadows the outer one and holds the kit's CALCULA_PRECO flag.
                string aux;
                string servico;
                // Running total kept as a double. Labour is added first and parts are added after
                // it.
                double precoKit = 0;

                aux = "";
                servico = "";
                precoKit = 0;

                // An empty kit code skips every query, and the function returns "0".
                if (!string.IsNullOrEmpty(kit))
                {
                    // The result is null when the kit is not registered in PEC_KIT for the
                    // company, and that case takes the recalculated branch.
                    aux = DbContext.ExecuteScalar<string>(@"select CALCULA_PRECO 
                            from PEC_KIT 
                           where EMPRESA = :EmpresaAux
                             and KIT     = :kit ", new { EmpresaAux, kit });

                    // A flag of "S" or "A" means the kit's own stored unit values are used for
                    // labour.
                    if (aux == "S" || aux == "A")
                    {
                        // Labour is the sum of time units times each service's stored unit value.
                        // For example, services of 2 units at 45.5 and 1 unit at 30 give 121.
                        servico = @"select sum(UNIDADE_TEMPO * VAL_UNITARIO) VALOR_SERVICOS
                           from PEC_KIT_SERVICO
                          where EMPRESA = :EmpresaAux
                            and KIT     = :kit";

                        // A kit with no services gives an empty sum, which adds nothing to the
                        // total.
                        string valorServicos = DbContext.ExecuteScalar<string>(servico, new { EmpresaAux, kit });

                        if (!string.IsNullOrEmpty(valorServicos))
                        {
                            // precoKit is still 0 at this point, so the sum equals the kit's
                            // labour value alone.
                            precoKit = precoKit + precoKit + valorServicos.ToDouble();
                        }
                    }
                    else
                    {
                        // Lists each service of the kit, so that each one can be priced on its own
                        // below.
                        servico = @"select SERVICO 
                                 from PEC_KIT_SERVICO 
                                where EMPRESA = :EmpresaAux
                                  and KIT = :kit";

                        // servico is reassigned inside the loop, but the list being iterated was
                        // already read with the first statement.
                        foreach (var item in DbContext.ToListDictionary(servico, new { EmpresaAux, kit }))
                        {
                            // Catalog price of one service: its time units times the catalog unit
                            // value, or 0 when the catalog value is null.
                            servico = @"select coalesce((PKS.UNIDADE_TEMPO * OS.VAL_SERVICO_UNITARIO),0) VALOR_SERVICOS 
                               from PEC_KIT_SERVICO PKS, 
                                    OFI_SERVICO OS 
                              where OS.EMPRESA  = PKS.EMPRESA 
                                and PKS.SERVICO = OS.SERVICO 
                                and PKS.EMPRESA = :EmpresaAux
                                and PKS.KIT     = :kit
                                and OS.SERVICO  = :Servico";

                            // The service code comes from the current row of the list read above.
                            double valorServico = DbContext.ExecuteScalar<string>(servico, new { EmpresaAux, kit, Servico = item["SERVICO"].ToString() }).ToDouble();

                            // A service with no price, or a price of zero, in OFI_SERVICO is
                            // priced instead at time units times the public price of the branch's
                            // default policy.
                            if (valorServico > 0)
                            {
                                // A positive catalog price is added as it is.
                                precoKit = precoKit + valorServico;
                            }
                            else
                            {
                                // The default policy is the one that POLITICA_PADRAO names in the
                                // branch's OFI_PARAMETRO row, which is why the branch is needed
                                // only in this query.
                                servico = @"select coalesce((PKS.UNIDADE_TEMPO * PP.PRC_PUBLICO),0) VALOR_SERVICOS 
                                    from PEC_KIT_SERVICO PKS, 
                                         OFI_PARAMETRO PAR, 
                                        OFI_POLITICA_PRECO PP 
                                   where PKS.EMPRESA = PAR.EMPRESA 
                                     and PP.EMPRESA  = PAR.EMPRESA 
                                     and PP.REVENDA  = PAR.REVENDA 
                                     and PP.POLITICA_PRECO = PAR.POLITICA_PADRAO 
                                     and PKS.KIT     = :kit
                                     and PAR.EMPRESA = :EmpresaAux
                                     and PAR.REVENDA = :RevendaAux
                                     and PKS.SERVICO = :Servico";

                                // A missing or unparseable policy price adds nothing to the kit.
                                if (double.TryParse(DbContext
                                                    .ExecuteScalar<string>(servico, new { EmpresaAux, kit, RevendaAux, Servico = item["SERVICO"].ToString() }),
                                                    out double valuePriceServico))
                                {
                                    // For example, 1.5 units at a policy price of 80 adds 120 to
                                    // the kit.
                                    precoKit = precoKit + valuePriceServico;
                                }
                            }
                        }
                    }

                    // The same flag decides where part prices come from, so a kit priced from
                    // stored labour values also uses stored part values.
                    if (aux == "S" || aux == "A")
                    {
                        // Stored kit prices: each quantity times the unit value recorded in the
                        // kit itself.
                        servico = @"select SUM(QUANTIDADE * VAL_UNITARIO) VALOR_TOTAL
                           from PEC_PECAS_KIT
                          where EMPRESA = :EmpresaAux
                            and KIT     = :kit";
                    }
                    else
                    {
                        // Current prices: each quantity times the stock item's current public
                        // price. A kit part with no stock item row drops out of the inner join and
                        // adds nothing.
                        servico = @"select SUM(PK.QUANTIDADE * PIE.PRECO_PUBLICO_ATUAL) VALOR_TOTAL
                           from PEC_PECAS_KIT PK 
                                inner join PEC_ITEM_ESTOQUE PIE 
                                       on (PIE.EMPRESA = PK.EMPRESA
                                       and PIE.ITEM_ESTOQUE = PK.ITEM_ESTOQUE)
                          where PK.EMPRESA = :EmpresaAux
                            and PK.KIT     = :kit";
                    }

                    // A kit with no parts yields an empty sum, and the total then stays at labour
                    // only.
                    string ValorPecas = DbContext.ExecuteScalar<string>(servico, new { EmpresaAux, kit });

                    // A non-empty sum is added on top of the labour total.
                    if (!string.IsNullOrEmpty(ValorPecas))
                    {
                        precoKit = precoKit + ValorPecas.ToDouble();
                    }
                }
                // The total is formatted with the current culture, so a comma decimal is changed
                // to a dot. For example, 2 units at 45.5 plus parts of 120.25 gives "211.25".
                return precoKit.ToString().Replace(",", ".");
            }

            // Sends kits used on the order as packages (ITC_PACOTE) with their items
            // (ITC_PACOTE_ITEM). A kit is sent only when every one of its registered services and
            // parts appears on the order. The items of an incomplete kit are skipped as well. Rows
            // arrive ordered by KIT and then TIPO, so all lines of one kit follow each other.
            void GravaKits(string EmpresaAux, string RevendaAux, string Contato, string IdSin, string TipoServico)
            {
                // Records whether the kit whose rows are being read was found complete.
                bool insKit = false;
                // Kit code of the previous row. A different code on the current row starts a new
                // kit.
                int seq = 0;
                // Package counter under the header. It grows only for complete kits, so the
                // numbering has no gaps. For example, kit 10 complete, kit 20 incomplete and kit
                // 30 complete become packages 1 and 2.
                int seqPac = 0;
                // Item counter inside the current package.
                int seqItem = 0;

                // C stands for the merged E and R types and selects both of them.
                string tipoServicoAux = TipoServico == "C" ? "E" : TipoServico;
                // For C the second value is R. For any other type both values are equal, so the IN
                // list in effect holds one value.
                string tipoServicoAux2 = TipoServico == "C" ? "R" : TipoServico;

                // Service rows ('S') give one row per service line with its own quantity, while
                // part rows ('P') are grouped. Model and version codes come from the vehicle model
                // of the attendance. Inside a kit, parts sort before services because 'P' comes
                // before 'S', so parts get the lower item numbers.
                comando = @"Select 'S' TIPO,                                                    
                           PK.KIT,                                                        
                           PK.DES_KIT,                                                    
                           OM.MODELO_MONTADORA,                                           
                           OM.VERSAO_MONTADORA,                                           
                           OSO.SERVICO CODIGO_DMS,                                        
                           (Select MAODEOBRA                                              
                              from OFI_SERVICO                                            
                             where EMPRESA = :EmpresaAux                        
                               and SERVICO = OSO.SERVICO ) CODIGO_DRABETIX,                 
                           PK.KIT_FABRICA,                                                
                           OSO.QUANTIDADE                                                 
                      from OFI_SOLICITACAO OS                                             
                     inner join (Select EMPRESA,                                          
                                        REVENDA,                                          
                                        CONTATO,                                          
                                        NRO_SOLICITACAO,                                  
                                        NRO_LANCAMENTO,                                   
                                        KIT,                                              
                                        SERVICO_FABRICA                                   
                                   from OFI_SERVICO_SOLICITADO) OSS                       
                        on (OSS.EMPRESA = OS.EMPRESA and OSS.REVENDA = OS.REVENDA and     
                           OSS.CONTATO = OS.CONTATO and                                   
                           OSS.NRO_SOLICITACAO = OS.NRO_SOLICITACAO)                      
                     inner join (Select EMPRESA,                                          
                                        REVENDA,                                          
                                       CONTATO,                                          
                                        NRO_SOLICITACAO,                                  
                                        NRO_LANCAMENTO_SOL,                               
                                        DESCRICAO,                                        
                                        QUANTIDADE,                                       
                                        VAL_SERVICO,                                      
                                        SERVICO,                                          
                                        KIT                                               
                                   from OFI_SERVICO_OS) OSO                               
                        on (OSO.EMPRESA = OSS.EMPRESA and OSO.REVENDA = OSS.REVENDA and   
                           OSO.CONTATO = OSS.CONTATO and                                  
                           OSO.NRO_SOLICITACAO = OSS.NRO_SOLICITACAO and                  
                           OSO.NRO_LANCAMENTO_SOL = OSS.NRO_LANCAMENTO)                   
                     inner join PEC_KIT PK                                                
                        on (PK.EMPRESA = OSO.EMPRESA and PK.KIT = OSO.KIT)                
                     inner join (Select OA.EMPRESA,                                       
                                        OA.REVENDA,                                       
                                        OA.CONTATO,                                       
                                        VM.MODELO_MONTADORA,                              
                                        VM.VERSAO_MONTADORA                               
                                   from OFI_ATENDIMENTO OA                                
                                  inner join OFI_FICHA_SEGUIMENTO OFS                     
                                     on (OFS.CHASSI = OA.CHASSI)                          
                                  inner join VEI_MODELO VM                                
                                     on (VM.EMPRESA = OFS.EMPRESA                          
                                    and VM.MODELO = OFS.MODELO)) OM                        
                        on (OM.EMPRESA = OS.EMPRESA and OM.REVENDA = OS.REVENDA and       
                           OM.CONTATO = OS.CONTATO)                                       
                      left outer join OFI_SERVICO OSE                                     
                        on (OSE.EMPRESA = OSO.EMPRESA and OSE.SERVICO = OSO.SERVICO)      
                     where OS.EMPRESA = :EmpresaAux
                       and OS.REVENDA = :RevendaAux
                       and OS.CONTATO = :Contato
                       and OS.TIPO_SERVICO_OS in ( :tipoServicoAux, :tipoServicoAux2 )
                    Union                                                                 
                    Select 'P' TIPO,                                                    
                           PK.KIT,                                                        
                           PK.DES_KIT,                                                    
                           OM.MODELO_MONTADORA,                                           
                           OM.VERSAO_MONTADORA,                                           
                           OPS.ITEM_ESTOQUE CODIGO_DMS,                                   
                           (Select ITEM_ESTOQUE_PUB                                       
                              from PEC_ITEM_ESTOQUE                                       
                             where EMPRESA = :EmpresaAux
                               and ITEM_ESTOQUE = OPS.ITEM_ESTOQUE  ) CODIGO_DRABETIX,      
                           PK.KIT_FABRICA,                                                
                           sum(OPO.QUANTIDADE) QUANTIDADE                                 
                      from OFI_SOLICITACAO OS                                             
                     inner join OFI_PECA_SOLICITADA OPS                                   
                        on (OS.EMPRESA = OPS.EMPRESA and OS.REVENDA = OPS.REVENDA and     
                           OS.CONTATO = OPS.CONTATO and                                   
                           OS.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO)                      
                     inner join OFI_PECA_OS OPO                                           
                        on (OPO.EMPRESA = OPS.EMPRESA and OPO.REVENDA = OPS.REVENDA and   
                           OPO.CONTATO = OPS.CONTATO and                                  
                           OPO.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO and                  
                           OPO.NRO_LANCAMENTO_SOL = OPS.NRO_LANCAMENTO)                   
                     inner join PEC_KIT PK                                                
                        on (PK.EMPRESA = OPO.EMPRESA and PK.KIT = OPO.KIT)                
                     inner join (Select OA.EMPRESA,                                       
                                        OA.REVENDA,                                       
                                        OA.CONTATO,                                       
                                        VM.MODELO_MONTADORA,                              
                                        VM.VERSAO_MONTADORA                               
                                   from OFI_ATENDIMENTO OA                                
                                  inner join OFI_FICHA_SEGUIMENTO OFS                     
                                     on (OFS.CHASSI = OA.CHASSI)                          
                                  inner join VEI_MODELO VM                                
                                     on (VM.EMPRESA = OFS.EMPRESA                          
                                    and VM.MODELO = OFS.MODELO)) OM                        
                        on (OM.EMPRESA = OS.EMPRESA and OM.REVENDA = OS.REVENDA and       
                           OM.CONTATO = OS.CONTATO)                                       
                     where OS.EMPRESA = :EmpresaAux
                       and OS.REVENDA = :RevendaAux
                       and OS.CONTATO = :Contato
                       and OS.TIPO_SERVICO_OS in ( :tipoServicoAux, :tipoServicoAux2 )
                     Group by OPS.EMPRESA,                                                
                              OPS.ITEM_ESTOQUE,                                           
                              PK.KIT,                                                     
                              PK.DES_KIT,                                                 
                              PK.KIT_FABRICA,                                             
                              OM.MODELO_MONTADORA,                                        
                              OM.VERSAO_MONTADORA                                         
                     Order By KIT, TIPO";

                // Parts of the same kit and stock item are grouped and their quantities summed, so
                // one part appears once per kit.
                List<IDictionary<string, object>> drh = DbContext.ToListDictionary(comando, new { EmpresaAux, RevendaAux, Contato, tipoServicoAux, tipoServicoAux2 });

                // No kit lines for these types means no packages under this header.
                if (drh != null && drh.Count > 0)
                {
                    // seq starts at -1 so that the first row always opens a kit. seqPac numbers
                    // the packages under this header starting at 1. seqItem numbers the items
                    // within each package.
                    seq = -1;
                    seqPac = 0;
                    seqItem = 1;
                    // Set to true here, but the first row always reassigns it after the
                    // completeness check.
                    insKit = true;
                    // Each row is either the first of a new kit, which decides insKit, or a
                    // further line of the current kit.
                    foreach (var linhap in drh)
                    {
                        // The kit code is compared as an integer, so this relies on codes being
                        // numeric and on rows being sorted by kit.
                        if (seq != linhap["KIT"].ToString().ToInt())
                        {
                            // Lists the kit's registered services and parts that are missing from
                            // the order's lines for these service types. Any row returned means
                            // the kit is incomplete.
                            comando = @"select 'S' TIPO, 
                                         PKS.KIT,  
                                        PKS.SERVICO CODIGO_DMS 
                                  from PEC_KIT_SERVICO PKS 
                                 where NOT exists (select OS.EMPRESA  
                                                    from OFI_SOLICITACAO OS 
                                                    inner join (Select EMPRESA, 
                                                                      REVENDA, 
                                                                      CONTATO, 
                                                                       NRO_SOLICITACAO, 
                                                                      NRO_LANCAMENTO, 
                                                                       KIT 
                                                                from OFI_SERVICO_SOLICITADO) OSS 
                                                       on (OSS.EMPRESA = OS.EMPRESA  
                                                      and OSS.REVENDA = OS.REVENDA  
                                                      and OSS.CONTATO = OS.CONTATO  
                                                       and OSS.NRO_SOLICITACAO = OS.NRO_SOLICITACAO) 
                                                     inner join (Select EMPRESA, 
                                                                     REVENDA, 
                                                                        CONTATO, 
                                                                      NRO_SOLICITACAO,
                                                                      NRO_LANCAMENTO_SOL, 
                                                                     SERVICO, 
                                                                       KIT 
                                                                   from OFI_SERVICO_OS) OSO 
                                                       on (OSO.EMPRESA = OSS.EMPRESA  
                                                       and OSO.REVENDA = OSS.REVENDA  
                                                       and OSO.CONTATO = OSS.CONTATO  
                                                       and OSO.NRO_SOLICITACAO    = OSS.NRO_SOLICITACAO  
                                                        and OSO.NRO_LANCAMENTO_SOL = OSS.NRO_LANCAMENTO) 
                                                     inner join PEC_KIT PK 
                                                       on (PK.EMPRESA = OSO.EMPRESA and PK.KIT = OSO.KIT) 
                                                     where OS.EMPRESA  = PKS.EMPRESA 
                                                       and OS.REVENDA  = :RevendaAux
                                                       and OS.CONTATO  = :Contato
                                                       and OS.TIPO_SERVICO_OS in ( :tipoServicoAux, :tipoServicoAux2 )
                                                      and PK.EMPRESA  = PKS.EMPRESA 
                                                       and PK.KIT      = PKS.KIT 
                                                       and OSO.SERVICO = PKS.SERVICO 
                                         ) 
                                     and PKS.EMPRESA = :EmpresaAux
                                    and PKS.KIT     = :Kit
                                 Union 
                                 Select 'P' TIPO, 
                                      PPK.KIT, 
                                        PPK.ITEM_ESTOQUE CODIGO_DMS 
                                   from PEC_PECAS_KIT PPK 
                                  where NOT exists (select OS.EMPRESA 
                                                      from OFI_SOLICITACAO OS 
                                                      inner join OFI_PECA_SOLICITADA OPS 
                                                        on (OS.EMPRESA = OPS.EMPRESA  
                                                         and OS.REVENDA = OPS.REVENDA  
                                                        and OS.CONTATO = OPS.CONTATO  
                                                        and OS.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO) 
                                                     inner join OFI_PECA_OS OPO 
                                                        on (OPO.EMPRESA = OPS.EMPRESA  
                                                        and OPO.REVENDA = OPS.REVENDA  
                                                        and OPO.CONTATO = OPS.CONTATO  
                                                       and OPO.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO  
                                                         and OPO.NRO_LANCAMENTO_SOL = OPS.NRO_LANCAMENTO) 
                                                     inner join PEC_KIT PK 
                                                       on (PK.EMPRESA = OPO.EMPRESA and PK.KIT = OPO.KIT) 
                                                     where OS.EMPRESA =  PPK.EMPRESA 
                                                        and OS.REVENDA = :RevendaAux
                                                      and OS.CONTATO = :Contato
                                                       and OS.TIPO_SERVICO_OS in ( :tipoServicoAux, :tipoServicoAux2 )
                                                      and PK.EMPRESA = PPK.EMPRESA 
                                                       and PK.KIT     = PPK.KIT 
                                                       and OPO.ITEM_ESTOQUE = PPK.ITEM_ESTOQUE 
                                        ) 
                                    and PPK.EMPRESA = :EmpresaAux
                                     and PPK.KIT     = :Kit
                                   Order By KIT, TIPO";

                            // Only the presence of a row matters, not its content. The kit code of
                            // the current row is passed as text.
                            IDictionary<string, object> dr2 = DbContext.ToDictionary(comando, new { EmpresaAux, RevendaAux, Contato, tipoServicoAux, tipoServicoAux2, Kit = linhap["KIT"].ToString() });

                            // insKit stays as set here for every row of this kit, so it decides
                            // whether all of that kit's items are written.
                            insKit = dr2 == null;

                            // A complete kit gets its package row first, before any of its items.
                            if (insKit)
                            {
                                // Incremented before the insert, so the first package under a
                                // header is 1.
                                seqPac = seqPac + 1;
                                // COD_PACOTE_SIN is always null, and the kit code fills both
                                // CODIGO_DMS and COD_PACOTE_DMS.
                                comando = @"Insert into ITC_PACOTE ( 
                                                                    ID, 
                                                                    CONTADOR_PAC, 
                                                                    CODIGO_DMS,      
                                                                    DESCRICAO, 
                                                                    CODIGO_DRABETIX,
                                                                    CODIGO_MODELO,  
                                                                    CODIGO_VERSAO, 
                                                                    COD_PACOTE_SIN, 
                                                                    COD_PACOTE_DMS, 
                                                                    PRECO_PUBLICO )
                                              Values ( 
                                                                    :Id, 
                                                                    :ContadorPac,
                                                                    :CodigoDMS,
                                                                    :Descricao,
                                                                    :CodigoDrabetix,
                                                                    :CodigoModelo,
                                                                    :CodigoVersao,
                                                                    null,
                                                                    :CodPacoteDMS,
                                                                    :PrecoPublico)";

                                // RetornaValorKit builds its SQL in its own variable, so the
                                // insert text in comando is not disturbed while the price is
                                // computed. Empty factory, model and version codes are sent as
                                // null.
                                DbContext.Execute(comando, new
                                {
                                    Id = IdSin,
                                    ContadorPac = seqPac,
                                    CodigoDMS = linhap["KIT"].ToString(),
                                    Descricao = linhap["DES_KIT"].ToString(),
                                    CodigoDrabetix = (string.IsNullOrEmpty(linhap["KIT_FABRICA"].ToString()) ? null : linhap["KIT_FABRICA"].ToString()),
                                    CodigoModelo = (string.IsNullOrEmpty(linhap["MODELO_MONTADORA"].ToString()) ? null : linhap["MODELO_MONTADORA"].ToString()),
                                    CodigoVersao = (string.IsNullOrEmpty(linhap["VERSAO_MONTADORA"].ToString()) ? null : linhap["VERSAO_MONTADORA"].ToString()),
                                    CodPacoteDMS = linhap["KIT"].ToString(),
                                    PrecoPublico = RetornaValorKit(EmpresaAux, RevendaAux, linhap["KIT"].ToString())
                                });
                                // Item numbering restarts at 1 for each new package.
                                seqItem = 1;
                            }

                            // Recorded after the completeness check, so the remaining rows of the
                            // same kit skip that check.
                            seq = linhap["KIT"].ToString().ToInt();
                        }

                        // Every row of a complete kit becomes an item, including the row that
                        // opened the kit.
                        if (insKit)
                        {
                            // Items carry the header ID and the package counter of their package,
                            // plus their own item number.
                            comando = @"insert into ITC_PACOTE_ITEM 
                                                (ID, 
                                                CONTADOR_PAC, 
                                                CONTADOR_ITEM,
                                                CODIGO_ITEM_DMS, 
                                                CODIGO_ITEM_DRABETIX, 
                                                QUANTIDADE, 
                                                TIPO) 
                                values (
                                                :Id,
                                                :ContadorPac,
                                                :ContadorItem,
                                                :CodigoItemDMS,
                                                :CodigoItemDrabetix,
                                                :Quantidade,
                                                :Tipo
                                                )";

                            // Quantity is sent as text with a dot as the decimal separator. An
                            // empty factory code becomes null.
                            DbContext.Execute(comando, new
                            {
                                Id = IdSin,
                                ContadorPac = seqPac,
                                ContadorItem = seqItem,
                                CodigoItemDMS = linhap["CODIGO_DMS"].ToString(),
                                CodigoItemDrabetix = (string.IsNullOrEmpty(linhap["CODIGO_DRABETIX"].ToString()) ? null : linhap["CODIGO_DRABETIX"].ToString()),
                                Quantidade = linhap["QUANTIDADE"].ToString().Replace(",", "."),
                                Tipo = linhap["TIPO"].ToString()
                            });
                            // For example, a kit with two parts and one service gets items 1 and 2
                            // for the parts and 3 for the service.
                            seqItem = seqItem + 1;
                        }
                    }
                }
            }

            // Sends each labour line for the given service type as an ITC_SERVICOS row, numbered
            // from 1 under the header. The value is the line value minus the discount per unit.
            // For example, a discount of 30 on quantity 3 gives 10, so a line value of 100 becomes
            // 90. With quantity 0 the whole discount is subtracted.
            void GravaServicos(string EmpresaAux, string RevendaAux, string Contato, string IdSin, string TipoServico)
            {
                // CONTADOR of each labour line under this header.
                int seqServ = 0;

                // C selects both E and R. Any other type selects only itself.
                string tipoServicoAux = TipoServico == "C" ? "E" : TipoServico;
                string tipoServicoAux2 = TipoServico == "C" ? "R" : TipoServico;

                // COD_SEQ_PAC_SIN is the largest package code already recorded for the same
                // factory service, or -1 when there is none.
                comando = @"Select coalesce((Select SERVICO_FABRICA from OFI_SERVICO where EMPRESA = OS.EMPRESA and SERVICO = OSS.SERVICO), '') TIPO_SERV_FABRICA,
                           OSO.SERVICO,                                                      
                           OSO.VAL_SERVICO - OSO.VAL_DESCONTO VAL_SERVICO,                   
                           OSO.QUANTIDADE,                                                   
                           OSO.DESCRICAO,                                                    
                           OSO.NRO_LANCAMENTO_SOL,                                           
                           OSE.CATEGORIA_SERVICO,                                            
                           OSE.MAODEOBRA,                                                    
                           OSS.SERVICO_FABRICA,                                              
                           coalesce((Select max(COD_PACOTE_SIN)                              
                              from ITC_SERVICOS                                              
                             where SERVICO_SIN = OSS.SERVICO_FABRICA), -1) COD_SEQ_PAC_SIN,  
                           OSS.KIT                                                           
                      from OFI_SOLICITACAO OS                                                
                      inner join (Select EMPRESA,                                            
                                              REVENDA,                                       
                                              CONTATO,                                       
                                              NRO_SOLICITACAO,                               
                                              NRO_LANCAMENTO,                                
                                              SERVICO,                                       
                                              SERVICO_FABRICA,                               
                                              KIT                                            
                                         from OFI_SERVICO_SOLICITADO) OSS                    
                        on (OSS.EMPRESA = OS.EMPRESA and OSS.REVENDA = OS.REVENDA and        
                           OSS.CONTATO = OS.CONTATO and                                      
                           OSS.NRO_SOLICITACAO = OS.NRO_SOLICITACAO)                         
                      inner join (Select EMPRESA,                                            
                                              REVENDA,                                       
                                              CONTATO,                                       
                                              NRO_SOLICITACAO,                               
                                              NRO_LANCAMENTO_SOL,                           
                                              DESCRICAO,                                     
                                              QUANTIDADE,                                    
                                              VAL_SERVICO,                                   
                                              case                                           
                                              when QUANTIDADE > 0 then                       
                                                  VAL_DESCONTO/QUANTIDADE                    
                                              else VAL_DESCONTO                              
                                              end VAL_DESCONTO,                              
                                              SERVICO                                        
                                         from OFI_SERVICO_OS) OSO                            
                        on (OSO.EMPRESA = OSS.EMPRESA and OSO.REVENDA = OSS.REVENDA and      
                          OSO.CONTATO = OSS.CONTATO and                                    
                          OSO.NRO_SOLICITACAO = OSS.NRO_SOLICITACAO and                     
                           OSO.NRO_LANCAMENTO_SOL = OSS.NRO_LANCAMENTO)                      
                      left outer join OFI_SERVICO OSE                                        
                        on (OSE.EMPRESA = OSO.EMPRESA and OSE.SERVICO = OSO.SERVICO)         
                    where OS.EMPRESA = :EmpresaAux
                      and OS.REVENDA = :RevendaAux
                      and OS.CONTATO = :Contato
                      and OS.TIPO_SERVICO_OS in ( :tipoServicoAux, :tipoServicoAux2 )";

                // One row per labour line of the requests with the selected types, with the
                // discount already spread per unit by the query.
                List<IDictionary<string, object>> drh = DbContext.ToListDictionary(comando, new { EmpresaAux, RevendaAux, Contato, tipoServicoAux, tipoServicoAux2 });

                // No labour lines means no ITC_SERVICOS rows for this header.
                if (drh != null && drh.Count > 0)
                {
                    // Starts at 1 on each call, and each call serves a single header.
                    seqServ = 1;
                    foreach (var linhap in drh)
                    {
                        // TEMPO receives the line quantity, and CODIGO_DMS receives the shop's own
                        // service code.
                        comando = @"Insert Into ITC_SERVICOS 
                                    (ID, 
                                    CONTADOR, 
                                    SERVICO_SIN, 
                                    TIPO_SERVICO, 
                                    DESCRICAO, 
                                    TEMPO, 
                                    VAL_SERVICO, 
                                    CODIGO_DMS, 
                                    COD_PACOTE_SIN, 
                                    COD_PACOTE_DMS) 
                                  values 
                                    (:ID,
                                    :Contador,
                                    :ServicoSin,
                                    :TipoServico,
                                    :Descricao,
                                    :Tempo,
                                    :ValServico,
                                    :CodigoDMS,
                                    :CodPacoteSin,
                                    :CodPacoteDMS)";
                        // A missing factory service type falls back to the text "REPARO_GERAL",
                        // and a line without a kit gets null in COD_PACOTE_DMS. Quantity and value
                        // are sent as text with commas changed to dots, and an empty factory
                        // service becomes null.
                        DbContext.Execute(comando, new
                        {
                            ID = IdSin,
                            Contador = seqServ,
                            ServicoSin = (string.IsNullOrEmpty(linhap["SERVICO_FABRICA"].ToString()) ? null : linhap["SERVICO_FABRICA"].ToString()),
                            TipoServico = (string.IsNullOrEmpty(linhap["TIPO_SERV_FABRICA"]?.ToString()) ? "REPARO_GERAL" : linhap["TIPO_SERV_FABRICA"].ToString()),
                            Descricao = linhap["DESCRICAO"].ToString(),
                            Tempo = linhap["QUANTIDADE"].ToString().Replace(",", "."),
                            ValServico = linhap["VAL_SERVICO"].ToString().Replace(",", "."),
                            CodigoDMS = linhap["SERVICO"].ToString(),
                            CodPacoteSin = (string.IsNullOrEmpty(linhap["COD_SEQ_PAC_SIN"].ToString()) && linhap["COD_SEQ_PAC_SIN"].ToString().ToInt() > 0 ? null : linhap["COD_SEQ_PAC_SIN"].ToString()),
                            CodPacoteDMS = (string.IsNullOrEmpty(linhap["KIT"].ToString()) ? null : linhap["KIT"].ToString())
                        });
                        // Incremented after each insert, so three lines get 1, 2 and 3.
                        seqServ = seqServ + 1;
                    }
                }
            }

            // Sends each part line for the given service type as an ITC_PECAS row. The unit value
            // is the unit price minus the discount per unit. For example, a price of 50 with a
            // discount of 20 on 4 units gives 45. The query divides by QUANTIDADE, so a line with
            // quantity 0 depends on how the database handles division by zero.
            void GravaPecasOS(string EmpresaAux, string RevendaAux, string Contato, string IDSin, string TipoServico)
            {
                // C selects both E and R part lines. Any other type selects only itself.
                string tipoServicoAux = TipoServico == "C" ? "E" : TipoServico;
                string tipoServicoAux2 = TipoServico == "C" ? "R" : TipoServico;

                // COD_SEQ_PAC_SIN is the largest package code already recorded for the same
                // factory part, or -1 when there is none.
                comando = @"Select (Select ITEM_ESTOQUE_PUB                                                          
                              from PEC_ITEM_ESTOQUE                                                           
                             where EMPRESA = OPS.EMPRESA                                                      
                               and ITEM_ESTOQUE = OPS.ITEM_ESTOQUE) ITEM_ESTOQUE_PUB,                         
                         (Select DES_ITEM_ESTOQUE                                                             
                              from PEC_ITEM_ESTOQUE                                                           
                             where EMPRESA = OPS.EMPRESA                                                      
                               and ITEM_ESTOQUE = OPS.ITEM_ESTOQUE) DESCRICAO,                                
                           OPS.PECA_FABRICA,                                                                  
                           OS.TIPO_SERVICO_OS,                                                                
                           OPO.QUANTIDADE ,                                                                   
                           OPO.KIT,                                                                           
                           coalesce((Select max(COD_PACOTE_SIN)                                               
                              from ITC_PECAS                                                                  
                             where PECA_SIN   = OPS.PECA_FABRICA),-1) COD_SEQ_PAC_SIN,                        
                           OPS.ITEM_ESTOQUE,                                                                  
                           (OPO.VAL_UNITARIO - (OPO.VAL_DESCONTO/OPO.QUANTIDADE)) VAL_UNITARIO                
                      from OFI_SOLICITACAO OS                                                                 
                      inner join OFI_PECA_SOLICITADA OPS on (OS.EMPRESA = OPS.EMPRESA                         
                                                             and OS.REVENDA = OPS.REVENDA                     
                                                             and OS.CONTATO = OPS.CONTATO                     
                                                             and OS.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO)    
                      inner join OFI_PECA_OS OPO                                                              
                        on (OPO.EMPRESA = OPS.EMPRESA and OPO.REVENDA = OPS.REVENDA and                       
                          OPO.CONTATO = OPS.CONTATO and                                                      
                           OPO.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO and                                      
                           OPO.NRO_LANCAMENTO_SOL = OPS.NRO_LANCAMENTO)                                       
                                                                                                              
                    where OPO.EMPRESA = :EmpresaAux
                      and OPO.REVENDA = :RevendaAux
                      and OPO.CONTATO = :Contato
                      and OS.TIPO_SERVICO_OS in ( :tipoServicoAux, :tipoServicoAux2 )";

                // Part number and description come from the stock item, and a missing stock item
                // leaves both empty.
                List<IDictionary<string, object>> drh = DbContext.ToListDictionary(comando, new { EmpresaAux, RevendaAux, Contato, tipoServicoAux, tipoServicoAux2 });

                // No part lines means no ITC_PECAS rows for this header.
                if (drh != null && drh.Count > 0)
                {
                    // Each part line becomes one row. Unlike the kit items, lines of the same
                    // stock item are not merged here.
                    foreach (IDictionary<string, object> drp in drh)
                    {
                        // ID ties the part to its header, while ID_PECA is the row's own key.
                        comando = @"Insert into ITC_PECAS (
                                        ID_PECA, 
                                        PECA_SIN,       
                                        PARTNUMBER, 
                                        DESCRICAO, 
                                        QUANTIDADE, 
                                        VAL_PECA,    
                                        PECA_DMS, 
                                        ID,
                                        COD_PACOTE_DMS,
                                        COD_PACOTE_SIN) 
                                values ( 
                                        :IdPeca,
                                        :PecaSin,
                                        :Partnumber,
                                        :Descricao,
                                        :Quantidade,
                                        :ValPeca,
                                        :PecaDMS,
                                        :ID,
                                        :CodPacoteDMS,
                                        :CodPacoteSIN)";

                        // ID_PECA is computed inside the parameter object just before each insert,
                        // so every row sees the one written before it. An empty factory part or an
                        // empty kit is sent as null.
                        DbContext.Execute(comando, new
                        {
                            IdPeca = DbContext.ExecuteScalar<string>("select coalesce(max(ID_PECA),0) + 1 ID from ITC_PECAS"),
                            PecaSin = (string.IsNullOrEmpty(drp["PECA_FABRICA"].ToString()) ? null : drp["PECA_FABRICA"].ToString()),
                            Partnumber = drp["ITEM_ESTOQUE_PUB"].ToString(),
                            Descricao = drp["DESCRICAO"].ToString(),
                            Quantidade = drp["QUANTIDADE"].ToString().Replace(",", "."),
                            ValPeca = drp["VAL_UNITARIO"].ToString().Replace(",", "."),
                            PecaDMS = drp["ITEM_ESTOQUE"].ToString(),
                            ID = IDSin,
                            CodPacoteDMS = (string.IsNullOrEmpty(drp["KIT"].ToString()) ? null : drp["KIT"].ToString()),
                            CodPacoteSIN = (string.IsNullOrEmpty(drp["COD_SEQ_PAC_SIN"].ToString()) ? null : drp["COD_SEQ_PAC_SIN"].ToString())
                        });
                    }
                }
            }

            // Brings the customer's record in ITC_CADCLIENTE up to date, keyed by CNPJ or else
            // CPF, and rebuilds the customer's contact rows. A row is updated when that key
            // already exists in the table and inserted otherwise.
            void GravaCadastroCliente(int Cliente)
            {
                // Document key kept for the extra e-mail rows at the end.
                string cppcnpj = "";
                // Next SEQUENCIA value for ITC_CONTATO.
                int contadorLinha = 0;

                // FISJUR "O" is resolved to F when a CPF exists and to J when a CNPJ exists, and
                // stays O only when neither exists. TAB_INTERMEDIARIA is non-empty only when the
                // customer is already in ITC_CADCLIENTE.
                comando = @"Select Coalesce(FPJ.CGC,cast(FPF.CPF as varchar(14))) CPF_CNPJ,         
                               ICC.CPF_CNPJ TAB_INTERMEDIARIA,                                  
                               case                                                             
                                 when FC.FISJUR = 'O' then                                    
                                   case                                                         
                                     when FPF.CPF is not null then 'F'                        
                                     when FPJ.CGC is not null then 'J'                        
                                   else                                                         
                                     'O'                                                      
                                  end                                                          
                                 else                                                           
                                   FC.FISJUR                                                    
                                 end  FISJUR,                                                   
                               FC.NOME,                                                         
                               FC.TIPOVIA_ENTREGA TIPOVIA,                                      
                              FC.LOGRADOURO_ENTREGA LOGRADOURO,                                
                               FC.COMPLEMENTO_ENTREGA COMPLEMENTO,                              
                               FC.BAIRRO_ENTREGA BAIRRO,                                        
                               FC.CEP_ENTREGA CEP,                                              
                               FC.MUNICIPIO_ENTREGA MUNICIPIO,                                  
                               FC.UF_ENTREGA UF,                                                
                               FC.DDD_TELEFONE,                                                 
                               FC.TELEFONE,                                                     
                               FC.RAMAL,                                                        
                               FC.DDD_CELULAR,                                                  
                               FC.CELULAR,                                                      
                               FC.E_MAIL_TRABALHO,                                              
                               FC.E_MAIL_CASA,                                                  
                               FPF.IDENTIDADE,                                                  
                               FPF.SEXO,                                                        
                               FPF.DTA_NASCIMENTO,                                              
                               FPJ.INSCRICAO_ESTADUAL,                                          
                               FPJ.DTA_FUNDACAO,                                                
                               FC.DTA_CADASTRO,                                                 
                               FPJ.DTA_FUNDACAO  DTA_INICIO_ATIVIDADE,                          
                               FPF.ORGAO_EXPEDIDOR_ID SSP,                                      
                               '''' ESTADO_CIVIL,                                               
                               '''' PAIS,                                                       
                               '''' COD_IBGE                                                    
                                                                                                
                          from FAT_CLIENTE FC                                                   
                         left outer join FAT_PESSOA_FISICA FPF on (FPF.CLIENTE = FC.CLIENTE)    
                         left outer join FAT_PESSOA_JURIDICA FPJ on (FPJ.CLIENTE = FC.CLIENTE)  
                         left outer join ITC_CADCLIENTE ICC ON (ICC.CPF_CNPJ =  Coalesce(FPJ.CGC,cast(FPF.CPF as varchar(14)))) 
                        where FC.CLIENTE = :Cliente ";

                // One row per customer. The outer join to ITC_CADCLIENTE decides between update
                // and insert.
                IDictionary<string, object> dr = DbContext.ToDictionary(comando, new { Cliente });

                // A non-empty TAB_INTERMEDIARIA takes the update branch, and an empty one takes
                // the insert branch.
                if (!string.IsNullOrEmpty(dr["TAB_INTERMEDIARIA"].ToString()))
                {
                    // Rewrites every listed column of the existing row. E_MAIL is not in the list,
                    // so its stored value is kept.
                    comando = @"update ITC_CADCLIENTE set 
                         TIPO_PESSOA           = :TipoPessoa,
                         NOME                  = :Nome,
                         TIPOVIA               = :Tipovia,
                         LOGRADOURO            = :Logradouro,
                         NUMERO                = :Numero,
                         COMPLEMENTO           = :Complemento,
                         BAIRRO                = :Bairro,
                         CEP                   = :CEP,
                         MUNICIPIO             = :Municipio,
                         UF                    = :UF,
                         RAMAL                 = :Ramal,
                         IDENTIDADE            = :Identidade,
                         SEXO                  = :Sexo,
                         DATA_NASCIMENTO       = :DataNascimento,
                         INSCRICAO_ESTADUAL    = :InscricaoEstadual,
                         DATA_INICIO_ATIVIDADE = :DtaInicioAtividade,
                         DATA_CADASTRO         = :DataCadastro,
                         STATUS_CADASTRO       = :StatusCadastro,
                         SSP                   = :SSP,
                         ESTADO_CIVIL          = :EstadoCivil
                         where CPF_CNPJ =  :CPFCNPJ ";

                    // Name, street and complement are cut to 40, 60 and 15 characters, so a
                    // 45-character name keeps its first 40. NUMERO is always an empty string and
                    // STATUS_CADASTRO is always "O". The birth date is sent as text, while the
                    // start and registration dates pass through ToDateTime.
                    DbContext.Execute(comando, new
                    {
                        TipoPessoa = dr["FISJUR"].ToString(),
                        Nome = dr["NOME"].ToString().Length < 40 ? dr["NOME"].ToString() : dr["NOME"].ToString().Substring(0, 40),
                        Tipovia = dr["TIPOVIA"].ToString(),
                        Logradouro = dr["LOGRADOURO"].ToString().Length < 60 ? dr["LOGRADOURO"].ToString() : dr["LOGRADOURO"].ToString().Substring(0, 60),
                        Numero = "",
                        Complemento = dr["COMPLEMENTO"].ToString().Length < 15 ? dr["COMPLEMENTO"].ToString() : dr["COMPLEMENTO"].ToString().Substring(0, 15),
                        Bairro = dr["BAIRRO"].ToString(),
                        CEP = dr["CEP"].ToString(),
                        Municipio = dr["MUNICIPIO"].ToString(),
                        UF = dr["UF"].ToString(),
                        Ramal = dr["RAMAL"].ToString(),
                        Identidade = dr["IDENTIDADE"].ToString(),
                        Sexo = dr["SEXO"].ToString(),
                        DataNascimento = (string.IsNullOrEmpty(dr["DTA_NASCIMENTO"].ToString()) ? null : dr["DTA_NASCIMENTO"].ToString()),
                        InscricaoEstadual = dr["INSCRICAO_ESTADUAL"].ToString(),
                        DtaInicioAtividade = dr["DTA_INICIO_ATIVIDADE"].ToString().ToDateTime(),
                        DataCadastro = dr["DTA_CADASTRO"].ToString().ToDateTime(),
                        StatusCadastro = "O",
                        Ssp = dr["SSP"].ToString(),
                        EstadoCivil = dr["ESTADO_CIVIL"].ToString(),
                        CPFCNPJ = dr["CPF_CNPJ"].ToString()
                    });
                }
                else
                {
                    // Creates the row with the values used by the update, plus CPF_CNPJ and an
                    // empty E_MAIL.
                    comando = @"Insert into ITC_CADCLIENTE 
                        (CPF_CNPJ, 
                        TIPO_PESSOA,   
                        NOME, 
                        TIPOVIA, 
                        LOGRADOURO, 
                        NUMERO, 
                        COMPLEMENTO,     
                        BAIRRO,
                        CEP, 
                        MUNICIPIO, 
                        UF,                        
                        RAMAL,
                        E_MAIL, 
                        IDENTIDADE,    
                        SEXO, 
                        DATA_NASCIMENTO, 
                        INSCRICAO_ESTADUAL,          
                        DATA_INICIO_ATIVIDADE, 
                        DATA_CADASTRO,               
                        STATUS_CADASTRO, 
                        SSP, 
                        ESTADO_CIVIL) Values 
                    (
                        :CpfCNPJ,
                        :TipoPessoa,
                        :Nome,
                        :Tipovia,
                        :Logradouro,
                        :Numero,
                        :Complemento,
                        :Bairro,
                        :Cep,
                        :Municipio,
                        :Uf,
                        :Ramal,
                        :Email,
                        :Identidade,
                        :Sexo,
                        :DataNascimento,
                        :IncricaoEstadual,
                        :DataInicioAtividade,
                        :DataCadastro,
                        :StatusCadastro,
                        :Ssp,
                        :EstadoCivil)";

                    // Uses the same truncation and the same fixed values as the update branch.
                    DbContext.Execute(comando, new
                    {
                        CpfCNPJ = dr["CPF_CNPJ"].ToString(),
                        TipoPessoa = dr["FISJUR"].ToString(),
                        Nome = dr["NOME"].ToString().Length < 40 ? dr["NOME"].ToString() : dr["NOME"].ToString().Substring(0, 40),
                        Tipovia = dr["TIPOVIA"].ToString(),
                        Logradouro = dr["LOGRADOURO"].ToString().Length < 60 ? dr["LOGRADOURO"].ToString() : dr["LOGRADOURO"].ToString().Substring(0, 60),
                        Numero = "",
                        Complemento = dr["COMPLEMENTO"].ToString().Length < 15 ? dr["COMPLEMENTO"].ToString() : dr["COMPLEMENTO"].ToString().Substring(0, 15),
                        Bairro = dr["BAIRRO"].ToString(),
                        Cep = dr["CEP"].ToString(),
                        Municipio = dr["MUNICIPIO"].ToString(),
                        Uf = dr["UF"].ToString(),
                        Ramal = dr["RAMAL"].ToString(),
                        Email = "",
                        Identidade = dr["IDENTIDADE"].ToString(),
                        Sexo = dr["SEXO"].ToString(),
                        DataNascimento = (string.IsNullOrEmpty(dr["DTA_NASCIMENTO"].ToString()) ? null : dr["DTA_NASCIMENTO"].ToString()),
                        IncricaoEstadual = dr["INSCRICAO_ESTADUAL"].ToString(),
                        DataInicioAtividade = dr["DTA_INICIO_ATIVIDADE"].ToString().ToDateTime(),
                        DataCadastro = dr["DTA_CADASTRO"].ToString().ToDateTime(),
                        StatusCadastro = "O",
                        Ssp = dr["SSP"].ToString(),
                        EstadoCivil = dr["ESTADO_CIVIL"].ToString()
                    });
                }

                // Old contacts are deleted first, so running the copy again does not duplicate
                // them. The SEQUENCIA values then start again from 1.
                DbContext.Execute("Delete ITC_CONTATO where CPF_CNPJ = :CPFCNPJ", new { CPFCNPJ = dr["CPF_CNPJ"].ToString() });
                // The sequence starts again at 1 after the delete.
                contadorLinha = 1;
                // Sequence numbers follow only the contacts actually written, in this order: phone
                // (F), mobile (C), work e-mail, home e-mail, and then the extra addresses. For
                // example, a phone and a home e-mail alone become 1 F and 2 E.
                if (!string.IsNullOrEmpty(dr["DDD_TELEFONE"].ToString()) && !string.IsNullOrEmpty(dr["TELEFONE"].ToString()))
                {
                    // The phone is written as area code, a hyphen, then the number. For example,
                    // area 11 and number 12345678 give "11-12345678".
                    DbContext.Execute(@"Insert into ITC_CONTATO ( CPF_CNPJ, SEQUENCIA,  
                                           VALOR, TIPO) values ( :CPFCNPJ, :Sequencia, :Valor, :Tipo )", new
                    {
                        CPFCNPJ = dr["CPF_CNPJ"].ToString(),
                        Sequencia = contadorLinha,
                        Valor = $"{dr["DDD_TELEFONE"].ToString()}-{dr["TELEFONE"].ToString()}",
                        Tipo = "F"
                    });

                    // Advances only after a row is actually written.
                    contadorLinha = contadorLinha + 1;
                }
                // The mobile needs both its area code and its number, and either one being empty
                // skips it.
                if (!string.IsNullOrEmpty(dr["DDD_CELULAR"].ToString()) && !string.IsNullOrEmpty(dr["CELULAR"].ToString()))
                {
                    // Written in the same form as the phone, but with type C.
                    DbContext.Execute(@"Insert into ITC_CONTATO ( CPF_CNPJ, SEQUENCIA,  
                                           VALOR, TIPO) values ( :CPFCNPJ, :Sequencia, :Valor, :Tipo )", new
                    {
                        CPFCNPJ = dr["CPF_CNPJ"].ToString(),
                        Sequencia = contadorLinha,
                        Valor = $"{dr["DDD_CELULAR"].ToString()}-{dr["CELULAR"].ToString()}",
                        Tipo = "C"
                    });

                    // A skipped mobile leaves the counter unchanged, so the next contact takes its
                    // number.
                    contadorLinha = contadorLinha + 1;
                }
                // Work e-mail, written as it is with type E.
                if (!string.IsNullOrEmpty(dr["E_MAIL_TRABALHO"].ToString()))
                {
                    // Uses the same key and the current counter as the rows above.
                    DbContext.Execute(@"Insert into ITC_CONTATO ( CPF_CNPJ, SEQUENCIA,  
                                           VALOR, TIPO) values ( :CPFCNPJ, :Sequencia, :Valor, :Tipo )", new
                    {
                        CPFCNPJ = dr["CPF_CNPJ"].ToString(),
                        Sequencia = contadorLinha,
                        Valor = dr["E_MAIL_TRABALHO"].ToString(),
                        Tipo = "E"
                    });

                    contadorLinha = contadorLinha + 1;
                }
                // The home e-mail is also type E, so the two addresses are told apart only by
                // their sequence.
                if (!string.IsNullOrEmpty(dr["E_MAIL_CASA"].ToString()))
                {
                    // The insert is the same as for the work e-mail, with the home address as its
                    // value.
                    DbContext.Execute(@"Insert into ITC_CONTATO ( CPF_CNPJ, SEQUENCIA,  
                                           VALOR, TIPO) values ( :CPFCNPJ, :Sequencia, :Valor, :Tipo )", new
                    {
                        CPFCNPJ = dr["CPF_CNPJ"].ToString(),
                        Sequencia = contadorLinha,
                        Valor = dr["E_MAIL_CASA"].ToString(),
                        Tipo = "E"
                    });

                    contadorLinha = contadorLinha + 1;
                }

                // Kept so the loop below writes under the same key as the rows above.
                cppcnpj = dr["CPF_CNPJ"].ToString();

                // Extra addresses from FAT_CLIENTE_EMAIL continue the same sequence. An address
                // equal to the work or home e-mail is written again.
                foreach (var linhap in DbContext.ToListDictionary("select E_MAIL from FAT_CLIENTE_EMAIL where CLIENTE = :Cliente ", new { Cliente }))
                {
                    // Blank addresses are skipped and use no sequence number.
                    if (!string.IsNullOrEmpty(linhap["E_MAIL"].ToString()))
                    {
                        // Each extra address is written with type E under the saved key.
                        DbContext.Execute(@"Insert into ITC_CONTATO ( CPF_CNPJ, SEQUENCIA,  
                                           VALOR, TIPO) values ( :CPFCNPJ, :Sequencia, :Valor, :Tipo )", new
                        {
                            CPFCNPJ = cppcnpj,
                            Sequencia = contadorLinha,
                            Valor = linhap["E_MAIL"].ToString(),
                            Tipo = "E"
                        });

                        // For example, after a phone and a work e-mail, two extra addresses get 3
                        // and 4.
                        contadorLinha = contadorLinha + 1;
                    }
                }
            }
        }
    }
}
