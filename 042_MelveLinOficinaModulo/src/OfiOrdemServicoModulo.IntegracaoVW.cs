/*
 * Reads the data the VW integration screens show for one workshop order: the send log of the order
 * and its contact, its reprint dates, its four paying sources, a walk over its parts values, and
 * two checks that an order exists. Each method writes SQL text with colon-prefixed named
 * parameters and passes it, with an anonymous object whose member names match those parameters, to
 * the DbContext member, asking for a single value, one model or a list of models. The log method
 * first reads NUMERO_DN from VWB_PARAMETRO, builds the ID_DMS keys from it, and then runs one of
 * two UNION queries over ILS_LOG, as ILSVWAtualizado decides. The two existence checks pass a
 * table name, a where clause, the parameters and an optional transaction to the base class's
 * ExisteRegistro. The methods keep no fields of their own, so they need no call order among
 * themselves.
 */
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiOrdemServicoModulo : BaseModulo, IOfiOrdemServicoModulo
    {
        /// <summary>
        /// Reads the send log of a workshop order and its contact from ILS_LOG, newest first. Each
        /// UNION branch matches one log key (ID_DMS) and labels its rows with a fixed Contato text.
        /// </summary>
        public List<IntegracaoVWElsaProReserveEtkaModel> ObterIntegracaoVWElsaProReserveEtka(int Empresa,
                                                                                                 int Revenda,
                                                                                                 int NroOS,
                                                                                                 int Contato)
        {
            // NUMERO_DN of the company and dealership is the prefix for the log keys built below.
            var sql = @"select NUMERO_DN
                               from VWB_PARAMETRO
                               where EMPRESA = :Empresa
                                 and REVENDA = :Revenda";
            // Obter<string> reads one value here. The IsNullOrEmpty check below treats a null
            // result and an empty text the same way, so a company and dealership with no parameter
            // row still get a query, just with empty DN keys.
            var _numeroSap = DbContext.Obter<string>(sql, new { Empresa, Revenda });
            // All seven DN keys start as empty strings, so they have a value when the parameter
            // objects are built, even when no NUMERO_DN was found. In that case the branches that
            // use these keys compare ID_DMS with an empty value.
            var contContato = string.Empty;
            var contNroOs2E = string.Empty;
            var contNroOs2I = string.Empty;
            var contNroOs2R = string.Empty;
            var contNroOs = string.Empty;
            // The contact key without the X suffix goes only to the second query, where it is
            // passed under the name contatoCont.
            var contContatoSimples = string.Empty;
            // The G-suffixed order key goes only to the second query.
            var contNroOs2G = string.Empty;


            // When no NUMERO_DN is found, the prefixed keys keep their empty start values and are
            // never built. For example, NUMERO_DN "123" with NroOS 45 gives "DN123C45E".
            if (!string.IsNullOrEmpty(_numeroSap))
            {
                // The contact key ends in X, and the order keys end in E, I, R or G, or have no
                // suffix. With the same numbers, contact 7 gives "DN123C7X".
                contContato = "DN" + _numeroSap + "C" + Contato + "X";
                contNroOs2E = "DN" + _numeroSap + "C" + NroOS + "E";
                contNroOs2I = "DN" + _numeroSap + "C" + NroOS + "I";
                contNroOs2R = "DN" + _numeroSap + "C" + NroOS + "R";
                // The order key without a suffix is filtro5, the last branch of the first query.
                // With the same numbers it is "DN123C45".
                contNroOs = "DN" + _numeroSap + "C" + NroOS;
                // With NUMERO_DN "123" and contact 7 this gives "DN123C7", the contact key without
                // the X.
                contContatoSimples = "DN" + _numeroSap + "C" + Contato;
                // With NUMERO_DN "123" and NroOS 45 this gives "DN123C45G".
                contNroOs2G = "DN" + _numeroSap + "C" + NroOS + "G";
            }



            // These are the same suffixed keys without the DN prefix.
            var Contato2 = Contato + "X";
            // An int joined to a string literal becomes its decimal text followed by the letter,
            // so NroOS 45 gives "45E". A negative number keeps its sign, so -45 gives "-45E".
            var NroOs2E = NroOS + "E";
            var NroOs2I = NroOS + "I";
            var NroOs2R = NroOS + "R";
            var NroOs2G = NroOS + "G";

            //Verifica pelo lançamento do contato com X depois com e , depois com I, depois R, depois simples
            if (ILSVWAtualizado())
            {
                // Because UNION drops duplicate rows, a log row matched by more than one branch
                // with the same label appears only once. "order by 1" sorts by DataHora.
                sql = @"select ILO.DATA_HORA DataHora, ILO.ID_SERVICO IdServico,
                                   ILO.ID_REGISTRO IdRegistro, ILO.ID_COMANDO IdComando, 
                                   ':contatoCont' Contato,
                              case ICO.STATUS when 'E' then 'Erro'
                                              when 'S' then 'Enviado com sucesso'
                                              when 'R' then 'Reenviado' end StatusEnvio,
                              case when ILO.ENVIO_MANUAL = 'S'
                                   then 'Sim'
                                   else 'Não' end EnvioManual
                            from ILS_LOG ILO
                            left outer join ILS_COMANDO ICO on (ILO.ID_COMANDO = ICO.ID) 
                            where ILO.ID_DMS = :filtro1
                              and ILO.ID_SERVICO in ('OrderService -> SubscriptionData','BusinessPartnerData','CustomerVehicleData','WorkshopOrder','FishInfoBox -> SubscriptionData','OrderServiceParts -> SubscriptionData','ShopData')
                            
                            union

                            select ILO.DATA_HORA DataHora, ILO.ID_SERVICO IdServico,
                                   ILO.ID_REGISTRO IdRegistro, ILO.ID_COMANDO IdComando, 
                                   ':contatoNroOS' Contato,
                                   case ICO.STATUS when 'E' then 'Erro'
                                                   when 'S' then 'Enviado com sucesso'
                                                   when 'R' then 'Reenviado' end StatusEnvio,
                                   case when ILO.ENVIO_MANUAL = 'S'
                                        then 'Sim'
                                        else 'Não' end EnvioManual
                            from ILS_LOG ILO
                            left outer join ILS_COMANDO ICO on (ILO.ID_COMANDO = ICO.ID) 
                            where ILO.ID_DMS = :filtro2
                              and ILO.ID_SERVICO in ('OrderService -> SubscriptionData','BusinessPartnerData','CustomerVehicleData','WorkshopOrder','FishInfoBox -> SubscriptionData','OrderServiceParts -> SubscriptionData','ShopData')
                             
                            union 

                            select ILO.DATA_HORA DataHora, ILO.ID_SERVICO IdServico,
                                   ILO.ID_REGISTRO IdRegistro, ILO.ID_COMANDO IdComando, 
                                   ':contatoNroOsI' Contato,
                                   case ICO.STATUS when 'E' then 'Erro'
                                                   when 'S' then 'Enviado com sucesso'
                                                   when 'R' then 'Reenviado' end StatusEnvio,
                                   case when ILO.ENVIO_MANUAL = 'S'
                                        then 'Sim'
                                        else 'Não' end EnvioManual
                            from ILS_LOG ILO
                            left outer join ILS_COMANDO ICO on (ILO.ID_COMANDO = ICO.ID) 
                            where ILO.ID_DMS = :filtro3
                              and ILO.ID_SERVICO in ('OrderService -> SubscriptionData','BusinessPartnerData','CustomerVehicleData','WorkshopOrder','FishInfoBox -> SubscriptionData','OrderServiceParts -> SubscriptionData','ShopData')
                              
                            union

                            select ILO.DATA_HORA DataHora, ILO.ID_SERVICO IdServico,
                                   ILO.ID_REGISTRO IdRegistro, ILO.ID_COMANDO IdComando, 
                                   ':contatoNroOsR' Contato,
                                   case ICO.STATUS when 'E' then 'Erro'
                                                   when 'S' then 'Enviado com sucesso'
                                                   when 'R' then 'Reenviado' end StatusEnvio,
                                   case when ILO.ENVIO_MANUAL = 'S'
                                        then 'Sim'
                                        else 'Não' end EnvioManual
                            from ILS_LOG ILO
                            left outer join ILS_COMANDO ICO on (ILO.ID_COMANDO = ICO.ID) 
                            where ILO.ID_DMS = :filtro4
                              and ILO.ID_SERVICO in ('OrderService -> SubscriptionData','BusinessPartnerData','CustomerVehicleData','WorkshopOrder','FishInfoBox -> SubscriptionData','OrderServiceParts -> SubscriptionData','ShopData')
                              
                            union

                            select ILO.DATA_HORA DataHora, ILO.ID_SERVICO IdServico,
                                   ILO.ID_REGISTRO IdRegistro, ILO.ID_COMANDO IdComando, 
                                   ':NroOS' Contato,
                                   case ICO.STATUS when 'E' then 'Erro'
                                                   when 'S' then 'Enviado com sucesso'
                                                   when 'R' then 'Reenviado' end StatusEnvio,
                                   case when ILO.ENVIO_MANUAL = 'S'
                                        then 'Sim'
                                        else 'Não' end EnvioManual
                            from ILS_LOG ILO
                            left outer join ILS_COMANDO ICO on (ILO.ID_COMANDO = ICO.ID) 
                            where ILO.ID_DMS = :filtro5  
                              and ILO.ID_SERVICO in ('OrderService -> SubscriptionData','BusinessPartnerData','CustomerVehicleData','WorkshopOrder','FishInfoBox -> SubscriptionData','OrderServiceParts -> SubscriptionData','ShopData')
                            order by 1 desc";

                return DbContext.ObterLista<IntegracaoVWElsaProReserveEtkaModel>(sql, new
                {
                    NroOS,
                    filtro1 = contContato,
                    filtro2 = contNroOs2E,
                    filtro3 = contNroOs2I,
                    filtro4 = contNroOs2R,
                    filtro5 = contNroOs,
                    Contato2,
                    NroOs2E,
                    NroOs2I,
                    NroOs2R
                });
            }

            // Like the query above, this one lists each service name as its own literal in the
            // IN list.
            sql = @"select ILO.DATA_HORA DataHora, ILO.ID_SERVICO IdServico,
                                   ILO.ID_REGISTRO IdRegistro, ILO.ID_COMANDO IdComando, 
                            	   ':Contato' Contato,
                                   case ICO.STATUS when 'E' then 'Erro'
                                                   when 'S' then 'Enviado com sucesso'
                                                   when 'R' then 'Reenviado' end StatusEnvio,
                                   case when ILO.ENVIO_MANUAL = 'S'
                                        then 'Sim'
                                        else 'Não' end EnvioManual
                            from ILS_LOG ILO
                            left outer join ILS_COMANDO ICO on (ILO.ID_COMANDO = ICO.ID) 
                            where ILO.ID_DMS = :filtro6
                              and ILO.ID_SERVICO in ('OrderService -> SubscriptionData','BusinessPartnerData','CustomerVehicleData','WorkshopOrder','FishInfoBox -> SubscriptionData','OrderServiceParts -> SubscriptionData','ShopData')
                            
                            union 
                            
                            select ILO.DATA_HORA DataHora, ILO.ID_SERVICO IdServico,
                                   ILO.ID_REGISTRO IdRegistro, ILO.ID_COMANDO IdComando, 
                            	   ':contatoNroOs' Contato,
                                   case ICO.STATUS when 'E' then 'Erro'
                                                   when 'S' then 'Enviado com sucesso'
                                                   when 'R' then 'Reenviado' end StatusEnvio,
                                   case when ILO.ENVIO_MANUAL = 'S'
                                        then 'Sim'
                                        else 'Não' end EnvioManual
                            from ILS_LOG ILO
                            left outer join ILS_COMANDO ICO on (ILO.ID_COMANDO = ICO.ID) 
                            where ILO.ID_DMS = :filtro2
                            and   ILO.ID_SERVICO in ('OrderService -> SubscriptionData','BusinessPartnerData','CustomerVehicleData','WorkshopOrder','FishInfoBox -> SubscriptionData','OrderServiceParts -> SubscriptionData','ShopData')
                            
                            union 

                            select ILO.DATA_HORA DataHora, ILO.ID_SERVICO IdServico,
                                   ILO.ID_REGISTRO IdRegistro, ILO.ID_COMANDO IdComando, 
                            	   ':contatoNroOsI' Contato,
                                   case ICO.STATUS when 'E' then 'Erro'
                                                   when 'S' then 'Enviado com sucesso'
                                                   when 'R' then 'Reenviado' end StatusEnvio,
                                   case when ILO.ENVIO_MANUAL = 'S'
                                        then 'Sim'
                                        else 'Não' end EnvioManual
                            from ILS_LOG ILO
                            left outer join ILS_COMANDO ICO on (ILO.ID_COMANDO = ICO.ID) 
                            where ILO.ID_DMS = :filtro3
                            and   ILO.ID_SERVICO in ('OrderService -> SubscriptionData','BusinessPartnerData','CustomerVehicleData','WorkshopOrder','FishInfoBox -> SubscriptionData','OrderServiceParts -> SubscriptionData','ShopData')
                            
                            union 
                            
                            select ILO.DATA_HORA DataHora, ILO.ID_SERVICO IdServico,
                                   ILO.ID_REGISTRO IdRegistro, ILO.ID_COMANDO IdComando, 
                            	   ':contatoNroOsR' Contato,
                                   case ICO.STATUS when 'E' then 'Erro'
                                                   when 'S' then 'Enviado com sucesso'
                                                   when 'R' then 'Reenviado' end StatusEnvio,
                                   case when ILO.ENVIO_MANUAL = 'S'
                                        then 'Sim'
                                        else 'Não' end EnvioManual
                            from ILS_LOG ILO
                            left outer join ILS_COMANDO ICO on (ILO.ID_COMANDO = ICO.ID) 
                            where ILO.ID_DMS = :filtro4
                              and ILO.ID_SERVICO in ('OrderService -> SubscriptionData','BusinessPartnerData','CustomerVehicleData','WorkshopOrder','FishInfoBox -> SubscriptionData','OrderServiceParts -> SubscriptionData','ShopData')
                            
                            union 
                            
                            select ILO.DATA_HORA DataHora, ILO.ID_SERVICO IdServico,
                                   ILO.ID_REGISTRO IdRegistro, ILO.ID_COMANDO IdComando, 
                            	   ':contatoNroOsG' Contato,
                                   case ICO.STATUS when 'E' then 'Erro'
                                                   when 'S' then 'Enviado com sucesso'
                                                   when 'R' then 'Reenviado' end StatusEnvio,
                                   case when ILO.ENVIO_MANUAL = 'S'
                                        then 'Sim'
                                        else 'Não' end EnvioManual
                            from ILS_LOG ILO
                            left outer join ILS_COMANDO ICO on (ILO.ID_COMANDO = ICO.ID) 
                            where ILO.ID_DMS = :filtro7
                              and ILO.ID_SERVICO in ('OrderService -> SubscriptionData','BusinessPartnerData','CustomerVehicleData','WorkshopOrder','FishInfoBox -> SubscriptionData',
'OrderServiceParts -> SubscriptionData','ShopData')
                            order by 1 desc";

            // The rows of the second query map onto the same model as those of the first. Like the
            // first query, it is sorted by its first column, DataHora, newest first.
            return DbContext.ObterLista<IntegracaoVWElsaProReserveEtkaModel>(sql, new
            {
                Contato,
                contatoCont = contContatoSimples,
                NroOs2E,
                contNroOs2E,
                NroOs2I,
                contNroOs2I,
                NroOs2R,
                contNroOs2R,
                NroOs2G,
                contNroOs2G
            });
        }
        /// <summary>
        /// Chooses between the two log queries in ObterIntegracaoVWElsaProReserveEtka: true picks
        /// the five-branch query that uses filtro1 to filtro5, and false picks the one that follows
        /// it.
        /// </summary>
        private bool ILSVWAtualizado()
        {
            return true;
        }
        /// <summary>
        /// Lists the print dates recorded for one order. They are sorted by ID, so they come out in
        /// the order they were recorded, and an order never reprinted gives an empty list.
        /// </summary>
        public List<ReimpressoesOSModel> ObterReimpressoesOS(int Empresa, int Revenda, int NroOS)
        {

            // Only the DATA column is returned. ID is used just to sort the rows and does not
            // reach the model.
            var sql = @"select DATA
                               from OFI_IMPRESSOES_OS
                               where EMPRESA = :Empresa
                                 and REVENDA = :Revenda
                                 and NRO_OS = :NroOS
                               order by ID";

            // The three arguments bind by name to :Empresa, :Revenda and :NroOS. An order with no
            // rows in OFI_IMPRESSOES_OS gives an empty list.
            return DbContext.ObterLista<ReimpressoesOSModel>(sql, new { Empresa, Revenda, NroOS });
        }
        /// <summary>
        /// Reads the paying source codes of one order, each with its description from
        /// VWB_FONTE_PAGADORA, plus the CERTIF_USADOS_VW column, into a single AutoServiceVWModel.
        /// </summary>
        public AutoServiceVWModel ObterAutoServiceVW(int Empresa, int Revenda, int NroOS)
        {
            // Loads the four paying sources (external, internal, dealership, warranty) of one
            // order, each with its description. A code with no match in VWB_FONTE_PAGADORA gives a
            // null description. A code matching more than one row makes the database reject the
            // scalar subquery.
            var sql = @"SELECT OS.FONTE_PAGADORA_EXT FontePagadoraExt,
                                      (SELECT DESCRICAO FROM VWB_FONTE_PAGADORA WHERE CODIGO = OS.FONTE_PAGADORA_EXT) DescFontePagadoraExt,
                               	      OS.FONTE_PAGADORA_INT FontePagadoraInt,
                               	      (SELECT DESCRICAO FROM VWB_FONTE_PAGADORA WHERE CODIGO = OS.FONTE_PAGADORA_INT) DescFontePagadoraInt,
                               	      OS.FONTE_PAGADORA_REV FontePagadoraRev,
                               	      (SELECT DESCRICAO FROM VWB_FONTE_PAGADORA WHERE CODIGO = OS.FONTE_PAGADORA_REV) DescFontePagadoraRev,
                               	      OS.FONTE_PAGADORA_GAR FontePagadoraGar,
                               	      (SELECT DESCRICAO FROM VWB_FONTE_PAGADORA WHERE CODIGO = OS.FONTE_PAGADORA_GAR) DescFontePagadoraGar,
	                                  OS.CERTIF_USADOS_VW CertifUsadosVW
                               from OFI_ORDEM_SERVICO OS 
                               WHERE OS.Empresa = :Empresa and OS.Revenda = :Revenda and OS.Nro_Os = :NroOS";

            // Obter reads a single model, keyed by company, dealership and order number, whose
            // argument names match the :Empresa, :Revenda and :NroOS parameters.
            return DbContext.Obter<AutoServiceVWModel>(sql, new { Empresa, Revenda, NroOS });
        }
        /// <summary>
        /// Walks the parts of an order to total the net value of those whose service type matches
        /// tipoOs, which defaults to "E".
        /// </summary>
        public string ObterRentabilidadebyPecas(int Empresa, int Revenda, int NroOS, int appDepartamentoUsuario, int nroCliente, string ufRevenda, string tipoOs = "E")
        {
            // totalC sums the matching parts in the first loop. TotalOrcado is built separately in
            // the nested loop further down, so the two totals are never mixed.
            double TotalOrcado = 0, totalC;
            totalC = 0;
            // The inner joins to PEC_ITEM_ESTOQUE and OFI_TIPO_SERVICO leave out parts that lack a
            // stock item or service type. The left join keeps parts that have no mechanic. Rows
            // come in launch order.
            var sql = @"SELECT TIPO.TIPO_SERVICO_OS TipoServicoOs, 
                               	      IE.ITEM_ESTOQUE_PUB ItemEstoquePub, 
                               	      PECAOS.VAL_UNITARIO ValUnitario, 
                               	      PECAOS.QUANTIDADE Quantidade, 
                               	      PECAOS.VAL_DESCONTO ValDEsconto,
                               	      IE.ITEM_ESTOQUE ItemEstoque
                               FROM OFI_PECA_OS PECAOS 
                               LEFT OUTER JOIN OFI_MECANICO MEC ON MEC.EMPRESA = PECAOS.EMPRESA AND MEC.REVENDA = PECAOS.REVENDA AND MEC.MECANICO = PECAOS.MECANICO, 
                                               PEC_ITEM_ESTOQUE IE, OFI_TIPO_SERVICO TIPO
                               WHERE PECAOS.EMPRESA = :Empresa 
                                 AND PECAOS.REVENDA = :Revenda 
                                 AND PECAOS.NRO_OS = :NroOS 
                                 AND IE.EMPRESA = PECAOS.EMPRESA 
                                 AND IE.ITEM_ESTOQUE = PECAOS.ITEM_ESTOQUE 
                                 AND TIPO.EMPRESA = PECAOS.EMPRESA 
                                 AND TIPO.REVENDA = PECAOS.REVENDA 
                                 AND TIPO.TIPO_SERVICO = PECAOS.TIPO_SERVICO 
                               ORDER BY PECAOS.NRO_LANCAMENTO";

            // The same three values filter the parts query here, and an object with the same
            // values filters the order query below.
            var parameters = new { Empresa, Revenda, NroOS };
            // The parts list is read once, and both the single loop and the nested loops below
            // walk it.
            var dtsConPecasOS = DbContext.ObterLista<DtsConPecasOSModel>(sql, parameters);

            // Rows whose service type differs from tipoOs add nothing, so an order with no part of
            // that type leaves totalC at 0.
            foreach (var conPecasOSExportRow in dtsConPecasOS)
            {
                // The string == operator compares ordinally and is case-sensitive, so a type
                // stored as "e" does not match the default "E". For example, a matching part with
                // ValUnitario 10, Quantidade 3 and ValDesconto 5 adds 25 to totalC.
                if (conPecasOSExportRow.TipoServicoOs == tipoOs)
                {
                    // The net value is unit price times quantity minus discount, rounded before it
                    // is summed. Math.Round rounds halves to even, so 12.5 counts as 12 and 13.5
                    // counts as 14.
                    totalC += Convert.ToDouble(Math.Round(conPecasOSExportRow.ValUnitario * conPecasOSExportRow.Quantidade - conPecasOSExportRow.ValDesconto));
                }
            }

            // Reads PER_RENTABILIDADE_PECAS, CONTATO and NRO_OS of the same order. Only
            // PER_RENTABILIDADE_PECAS is tested below.
            sql = @"SELECT PER_RENTABILIDADE_PECAS PerRentabilidadePecas,
                        	   CONTATO Contato,
                        	   NRO_OS NroOs
                        FROM OFI_ORDEM_SERVICO where EMPRESA = :Empresa
                          and REVENDA = :Revenda
                          and NRO_OS = :NroOS";

            var pars = new { Empresa, Revenda, NroOS };
            // Only the first row is used, and an order that is not found leaves nFOS null, which
            // skips the block below.
            var nFOS = DbContext.ObterLista<DtsOrdemServico>(sql, pars).FirstOrDefault();
            // An empty result list makes FirstOrDefault return null. That skips the self-call, and
            // the method goes on to the customer lookup.
            if (nFOS != null)
            {
                // The self-call runs only when PER_RENTABILIDADE_PECAS has a value and ufRevenda
                // is anything other than "R". The != operator is ordinal, so "r" still passes.
                if (nFOS.PerRentabilidadePecas is not null && ufRevenda != "R")
                {
                    // The method calls itself with ufRevenda "R" and tipoOs "E". Inside that call
                    // the condition above is false, so the recursion stops after one level. That
                    // inner call repeats all the queries and loops for the same order.
                    ObterRentabilidadebyPecas(Empresa, Revenda, NroOS, appDepartamentoUsuario, nroCliente, "R", "E");
                }
            }

            // Reads UF_ENTREGA of the customer given by nroCliente, looked up by CLIENTE alone,
            // with no company or dealership filter.
            sql = @"select UF_ENTREGA 
                        from FAT_CLIENTE
                        where CLIENTE = :nroCliente";

            var ufOrigemFaturamento = DbContext.Obter<string>(sql, nroCliente);

            sql = @"SELECT CALCULO_RENTABILIDADE FROM PEC_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";

            DbContext.Obter<string>(sql, new { Empresa, Revenda });

            // Here is a trace with two matching parts: A worth 20 at quantity 2, and B worth 30 at
            // quantity 1. In the first outer pass TotalOrcado goes 20, 10, 40, 40. In the second
            // pass it goes 60, 30, 60, 60, so it ends at 60.
            foreach (var conPecasOSExportRow in dtsConPecasOS)
            {
                foreach (var conPecasOSExportRow1 in dtsConPecasOS)
                {
                    // Rows of another type are skipped in the inner loop. They neither add to
                    // TotalOrcado nor divide it, though they still add an outer pass.
                    if (conPecasOSExportRow1.TipoServicoOs == tipoOs)
                    {
                        // This inner loop runs once for every outer row, so each matching part is
                        // added once per part in the list.
                        TotalOrcado += Convert.ToDouble(Math.Round(conPecasOSExportRow1.ValUnitario * conPecasOSExportRow1.Quantidade - conPecasOSExportRow1.ValDesconto));

                        sql = @"select ITEM_ESTOQUE 
                                    from PEC_ITEM_ESTOQUE
                                    where EMPRESA = :Empresa
                                    and ITEM_ESTOQUE_PUB = ':ItemEstoquePub'";

                        // The lookup uses the ItemEstoquePub of the current inner row. It does not
                        // use the ITEM_ESTOQUE already read by the parts query.
                        var query = new { Empresa, conPecasOSExportRow1.ItemEstoquePub };

                        // This database call runs once for every matching part in every outer
                        // pass. With 10 parts that all match tipoOs, it makes 100 lookups.
                        var itemEstoque = DbContext.Obter<string>(sql, query);
                        if (!string.IsNullOrEmpty(itemEstoque))
                        {
                            // If the text returned is not an integer, Convert.ToInt32 throws
                            // FormatException, which ends the method before anything is returned.
                            // A numeric value is converted and nothing more is done with it.
                            Convert.ToInt32(itemEstoque);
                        }

                        // Because this divides the running total, the result depends on the order
                        // of the rows. Quantity must be nonzero: a zero gives infinity or NaN
                        // instead of an exception.
                        TotalOrcado /= Convert.ToDouble(conPecasOSExportRow1.Quantidade);
                    }
                }
            }

            return string.Empty;
        }
        /// <summary>
        /// Checks whether any order of the company and dealership has this contact. A transaction
        /// that is passed in lets the check see rows written earlier in that same transaction.
        /// </summary>
        public bool ExisteRegistroContato(int pEmpresa, int pRevenda, long pContato, IDbTransaction transaction = null)
            => base.ExisteRegistro("OFI_ORDEM_SERVICO",
                                   "EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato",
                                   new { Empresa = pEmpresa, Revenda = pRevenda, Contato = pContato },
                                   transaction);

        /// <summary>
        /// Same check as above, keyed by order number instead of contact.
        /// </summary>
        public bool ExisteRegistro(int pEmpresa, int pRevenda, int pNroOs, IDbTransaction transaction = null)
            => base.ExisteRegistro("OFI_ORDEM_SERVICO",
                                   "EMPRESA = :Empresa and REVENDA = :Revenda and NRO_OS = :NroOs",
                                   new { Empresa = pEmpresa, Revenda = pRevenda, NroOs = pNroOs },
                                   transaction);
    }
}
