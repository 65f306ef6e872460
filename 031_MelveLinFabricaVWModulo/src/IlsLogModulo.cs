/*
 * Reads VW integration log entries for one service order from ILS_LOG and joins ILS_COMANDO to get
 * the send status, in two shapes: Saga2 warranty and claim entries, and entries for a fixed list
 * of order, partner, vehicle and shop services. Both methods first get the dealer DN number from
 * VwbParametroModulo. They then build ID_DMS keys by joining "DN", that number and the order or
 * contact number with fixed letters. ObterIntegracaoVWElsaProReserveEtka also asks
 * IlsGatilhoModulo which key layout applies and runs one of two UNION queries. Every query goes
 * through DbContext.ObterLista with an anonymous object whose property names supply the
 * colon-prefixed bind parameters.
 */
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Design;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Fabrica.VW.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data.SqlTypes;

namespace MelveLin.Fabrica.VW.Modulo
{
    /// <summary>
    /// Holds the two helper modules as fields and runs both queries on the DbContext inherited from
    /// BaseModulo.
    /// </summary>
    public class IlsLogModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the other constructor with a null context, so whatever BaseModulo does with a
        /// null context applies here as well.
        /// </summary>
        public IlsLogModulo() : this(null)
        {
        }

        /// <summary>
        /// Passes the context straight to BaseModulo, and DbContext in both query methods comes
        /// from there.
        /// </summary>
        public IlsLogModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Built with its parameterless constructor when this instance is created, not with the
        /// context given to this class; both methods use its RetornaNumeroDN.
        /// </summary>
        VwbParametroModulo moduloVwbParametro = new VwbParametroModulo();

        /// <summary>
        /// Also built with its parameterless constructor. Only its ILSVWAtualizado answer is read,
        /// once per ElsaPro call, to choose the query layout.
        /// </summary>
        IlsGatilhoModulo moduloIlsGatilho = new IlsGatilhoModulo();
        
        /// <summary>
        /// Returns Saga2 log rows whose ID_DMS equals the DN key of the order and whose service is
        /// ClaimProcessing or starts with "WarrantyProcessing -&gt;". The empresa and revenda
        /// arguments serve only to look up the DN number.
        /// </summary>
        public List<IntegracaoVWSaga2Model> ObterIntegracaoVWSaga2(int empresa, int revenda, int nroOS)
        {
            // Looked up on each call from the company and dealer pair.
            var numeroDn = moduloVwbParametro.RetornaNumeroDN(empresa, revenda);
            // Stays string.Empty when no DN number is returned, and the query still runs with that
            // value bound to :idDMS.
            string filtro6 = string.Empty;

            if (!string.IsNullOrEmpty(numeroDn))
            {
                // This key has no "C" separator: with DN number "4021" and nroOS 57 the key is
                // "DN402157".
                filtro6 = "DN" + numeroDn + nroOS.ToString();
            }

            // The $@ string has no interpolation holes, so every value reaches the SQL as a bind
            // parameter. The left outer join keeps log rows that have no ILS_COMANDO match, and
            // for those rows StatusEnvio is null. It is also null for statuses other than E, S and
            // R. EnvioManual is 'Sim' only for 'S' and 'Não' otherwise, null included. The Contato
            // column repeats the order number on every row.
            var queryIlsConsIntegracaoVWSaga2 = $@"select :nroOS Contato, ILO.DATA_HORA DataHora, ILO.ID_SERVICO IdServico, 
                                      ILO.ID_REGISTRO IdRegistro, ILO.ID_COMANDO IdComando,  
                                      case ICO.STATUS when 'E' then 'Erro' when 'S' then 'Enviado com sucesso' when 'R' then 'Reenviado' end StatusEnvio, 
                                      case when ILO.ENVIO_MANUAL = 'S' then 'Sim' else 'Não' end EnvioManual, ILO.CONVERSATION_ID ConversationId 
                               from ILS_LOG ILO 
                               left outer join ILS_COMANDO ICO on (ILO.ID_COMANDO = ICO.ID) 
                               where ILO.ID_DMS = :idDMS and (ILO.ID_SERVICO like 'WarrantyProcessing ->%' or ILO.ID_SERVICO = 'ClaimProcessing')
                               order by 1 desc";

            // The anonymous members nroOS and idDMS must keep the names of the :nroOS and :idDMS
            // placeholders. Here nroOS is bound as an int, whereas the other method binds it as
            // text.
            return DbContext.ObterLista<IntegracaoVWSaga2Model>(queryIlsConsIntegracaoVWSaga2,
                new { nroOS = nroOS, idDMS = filtro6});
        }

        /// <summary>
        /// Returns log rows for the listed services, matched by several ID_DMS keys built from the
        /// DN number, nroOS and contato. Each row's Contato column shows the short key or plain
        /// number that its select matched, so a caller can tell which key produced the row. Rows
        /// are sorted by the first column, DataHora, newest first.
        /// </summary>
        public List<IntegracaoVWElsaProReserveEtkaModel> ObterIntegracaoVWElsaProReserveEtka(int empresa, int revenda, int nroOS, int contato)
        {            
            // Assigned in exactly one of the two branches below before it is used.
            string queryIlsConsIntegracaoVW = string.Empty;

            // One lookup per call, and every DN-prefixed key below depends on it.
            var numeroDn = moduloVwbParametro.RetornaNumeroDN(empresa, revenda);

            // Seven DN-prefixed keys that all stay string.Empty when the DN number is missing. The
            // suffix-only keys further down are built either way.
            var filtro1 = string.Empty;
            var filtro2 = string.Empty;
            var filtro3 = string.Empty;
            var filtro4 = string.Empty;
            var filtro5 = string.Empty;
            var filtro6 = string.Empty;
            var filtro7 = string.Empty;
                        
            // Guards only the DN keys. With an empty DN number the queries still run and bind
            // string.Empty wherever these keys appear.
            if (!string.IsNullOrEmpty(numeroDn))
            {
                // Contact key with suffix X: DN "4021" and contato 9 give "DN4021C9X". The first
                // select of the updated layout matches on it.
                filtro1 = "DN" + numeroDn + "C" + contato.ToString() + "X";
                // Order key with suffix E: with nroOS 57 it is "DN4021C57E". Both layouts match on
                // it.
                filtro2 = "DN" + numeroDn + "C" + nroOS.ToString() + "E";
                // Suffix I, "DN4021C57I" in the same example, used by both layouts.
                filtro3 = "DN" + numeroDn + "C" + nroOS.ToString() + "I";
                // Suffix R, "DN4021C57R", used by both layouts.
                filtro4 = "DN" + numeroDn + "C" + nroOS.ToString() + "R";
                // Bare order key "DN4021C57". It is matched by the last select of the updated
                // layout, whose Contato column shows nroOS.
                filtro5 = "DN" + numeroDn + "C" + nroOS.ToString();
                // Bare contact key "DN4021C9", matched by the first select of the older layout.
                filtro6 = "DN" + numeroDn + "C" + contato.ToString();
                // Suffix G, "DN4021C57G", matched by the last select of the older layout.
                filtro7 = "DN" + numeroDn + "C" + nroOS.ToString() + "G";
            }

            // These keys repeat the suffixes without the "DN...C" prefix. They are bound only as
            // values for the Contato column. The first branch passes filtro8 to filtro11 under the
            // names filtro6 to filtro9, and the second branch passes filtro9 to filtro12.
            var filtro8 = contato.ToString() + "X";
            // With nroOS 57 this is "57E", the tail of the filtro2 key.
            var filtro9 = nroOS.ToString() + "E";
            // "57I" in the same example, the tail of the filtro3 key.
            var filtro10 = nroOS.ToString() + "I";
            // "57R", the tail of the filtro4 key.
            var filtro11 = nroOS.ToString() + "R";
            // "57G", the tail of the filtro7 key, used only by the older layout.
            var filtro12 = nroOS.ToString() + "G";

            // Both branches list each service name as its own IN item.
            if (moduloIlsGatilho.ILSVWAtualizado())
            {
                // The Contato column is bound from the contact or order key of each select.
                // UNION also removes duplicate rows across the five selects.
                queryIlsConsIntegracaoVW = $@"select ILO.DATA_HORA DataHora, ILO.ID_SERVICO IdServico,
                                   ILO.ID_REGISTRO IdRegistro, ILO.ID_COMANDO IdComando, 
                                   :filtro6 Contato,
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
                                   :filtro7 Contato,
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
                                   :filtro8 Contato,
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
                                   :filtro9 Contato,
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
                                   :nroOS Contato,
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
                // filtro1 to filtro5 match ID_DMS, and nroOS plus filtro6 to filtro9 fill the
                // Contato column. The filtro6 to filtro9 members here hold values from filtro8 to
                // filtro11.
                return DbContext.ObterLista<IntegracaoVWElsaProReserveEtkaModel>(queryIlsConsIntegracaoVW,
                    new { nroOS = nroOS.ToString(), filtro1 = filtro1, filtro2 = filtro2, filtro3 = filtro3, filtro4 = filtro4, filtro5 = filtro5,
                        filtro6 = filtro8, filtro7 = filtro9, filtro8 = filtro10, filtro9 = filtro11});
            }
            else
            {
                // The older layout, taken when ILSVWAtualizado returns false. It matches the bare
                // contact key and the E, I, R and G order keys, but neither the X contact key nor
                // the bare order key. The line break inside the last IN list falls between two
                // items, so that select filters on the same seven service names as the others.
                // UNION drops only rows that are identical in every column, Contato included.
                queryIlsConsIntegracaoVW = $@"select ILO.DATA_HORA DataHora, ILO.ID_SERVICO IdServico,
                                   ILO.ID_REGISTRO IdRegistro, ILO.ID_COMANDO IdComando, 
                            	   :contato Contato,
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
                            	   :contatoNroOs Contato,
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
                            	   :contatoNroOsI Contato,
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
                            	   :contatoNroOsR Contato,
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
                            	   :contatoNroOsG Contato,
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
                // Placeholder names bound here must match the names used in the query.
                // The contato and contatoNroOs* entries fill the Contato column.
                return DbContext.ObterLista<IntegracaoVWElsaProReserveEtkaModel>(queryIlsConsIntegracaoVW,
                    new
                    {contato = contato.ToString(),
                        filtro6 = filtro6,
                        contatoNroOs = filtro9,
                        filtro2 = filtro2,
                        contatoNroOsI = filtro10,
                        filtro3 = filtro3,
                        contatoNroOsR = filtro11,
                        filtro4 = filtro4,
                        contatoNroOsG = filtro12,
                        filtro7 = filtro7
                    });
            }
        }
    }
}
