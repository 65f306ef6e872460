/*
 * Backs an event monitor over the toy_lista_eventos table. It supplies a fixed list of event codes
 * for a filter, and lists events by company, dealer, status, record, date range, chassis and code.
 * It also loads one event with its latest request and response from TOY_LISTA_EVENTOS_XML, lists
 * every exchange of an event, and resets failed events for another send. ListAll and
 * ObterListaEventos work as a pair: the empty code and "TVA" in the list are the two values
 * ListAll treats specially. The only shared state is a CacAtividadeModulo instance that ListAll
 * uses to build SQL.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public class ToyMonitorEventosModulo
    {
        /// <summary>
        /// Used only by ListAll, to build the CASE expression that turns stored event codes into
        /// display text.
        /// </summary>
        private CacAtividadeModulo cacAtividadeModulo = new CacAtividadeModulo();

        /// <summary>
        /// Metodo retorna a listagem de eventos.
        /// Metodo simplificado, como alguns monitores requerem poucas informações, há campos omitidos (Tipo, TipoConsultor).
        /// </summary>
        public List<Atividade> ObterListaEventos() => new List<Atividade>{
            new Atividade("", "TODOS"),
            new Atividade("ACO", "ACO - Acompanhamento"),
            new Atividade("AMC", "AMC - Cadastro de Cores"),
            new Atividade("AMD", "AMD - Cadastro de Modelos"),
            new Atividade("AMM", "AMM - Atualização Marcas e Modelos(usados)"),
            new Atividade("AOS", "AOS - Ordem de Serviço"),
            new Atividade("APR", "APR - Apresentação do Veículo"),
            new Atividade("AVA", "AVA - Avaliação de Veículo Usado"),
            new Atividade("BFT", "BFT - Fatura"),
            new Atividade("BOK", "BOK - Booking"),
            new Atividade("BRE", "BRE - Venda Perdida"),
            new Atividade("CAU", "CAU - Cancelamento Entrada Usado"),
            new Atividade("CBF", "CBF - Cancelamento de Fatura"),
            new Atividade("CDV", "CDV - Cancelamento de Devolução"),
            new Atividade("CES", "CES - Cancelamento de Entrada em Estoque"),
            new Atividade("CFP", "CFP - Cancelamento de Fatura sem Pedido"),
            new Atividade("CHK", "CHK - Checklist"),
            new Atividade("CIC", "CIC - Ciclo Selrozo"),
            new Atividade("CMC", "CMC - Confirmação Cadastro de Cores"),
            new Atividade("CMD", "CMD - Confirmação Cadastro de Modelos"),
            new Atividade("CNP", "CNP - Cancelamento de Pedido"),
            new Atividade("COS", "COS - Cancelamento da Ordem de Serviço"),
            new Atividade("CWS", "CWS - Cancelamento de Wholesales"),
            new Atividade("DES", "DES - Desistência"),
            new Atividade("DEV", "DEV - Devolução"),
            new Atividade("EBR", "EBR - Entrada Busca e Resgate"),
            new Atividade("EMP", "EMP - Previsão de Emplacamento"),
            new Atividade("ENT", "ENT - Entrega"),
            new Atividade("EST", "EST - Entrada em Estoque"),
            new Atividade("ETU", "ETU - Entrada Usado"),
            new Atividade("FAT", "FAT - Previsão de Fatura"),
            new Atividade("FAU", "FAU - Faturamento de Usados"),
            new Atividade("FSP", "FSP - Fatura sem Pedido"),
            new Atividade("FSR", "FSR - Fluxo de Showroom"),
            new Atividade("LAF", "LAF - Link Avaliação Ficha"),
            new Atividade("LAP", "LAP - Link Avaliação Pedido"),
            new Atividade("LDU", "LDU - Link Dados Usado"),
            new Atividade("LEA", "LEA - Lead Digital"),
            new Atividade("MON", "MON - Envio de Monitor"),
            new Atividade("NEG", "NEG - Negociação"),
            new Atividade("PAR", "PAR - Parâmetros de Revalidação Pedido"),
            new Atividade("PFO", "PFO - Firm Order"),
            new Atividade("PNF", "PNF - Negócio Fechado"),
            new Atividade("PRP", "PRP - Pre Paid"),
            new Atividade("QUA", "QUA - Qualificação"),
            new Atividade("RDF", "RDF - Ficha Redirecionada"),
            new Atividade("REV", "REV - Revalidação de Pedido Fim Order"),
            new Atividade("RSB", "RSB - Subgrupos TDB(Acessórios)"),
            new Atividade("RTD", "RTD - Test Drive Recusado"),
            new Atividade("RVF", "RVF - Ficha Revalidada"),
            new Atividade("RVN", "RVN - Revalidação de Negócio"),
            new Atividade("SNC", "SNC - Sincronismo de Fatura"),
            new Atividade("STK", "STK - Stock(Aviso de Faturamento)"),
            new Atividade("TCO", "TCO - Tentativa de Contato"),
            new Atividade("TDR", "TDR - Test Drive"),
            new Atividade("TEA", "TEA - Estoque Acessórios"),
            new Atividade("TOK", "TOK - Token"),
            new Atividade("TRF", "TRF - Transferência"),
            new Atividade("TVAC", "TVAC - Venda Acessorios"),
            new Atividade("TVAD", "TVAD - Venda Acessorios"),
            new Atividade("TVAF", "TVAF - Venda Acessorios"),
            new Atividade("TVA", "TVAC/TVAD/TVAF - Venda Acessorios"),
            new Atividade("UAF", "UAF - Unlink Avaliação Ficha"),
            new Atividade("UAP", "UAP - Unlink Avaliação Pedido"),
            new Atividade("UDU", "UDU - Unlink Dados Usado"),
            new Atividade("UPD", "UPD - Update Cancel Wholesales"),
            new Atividade("VEI", "VEI - Vehicle(Plano Mensal)"),
            new Atividade("VER", "VER - Resgate de Ficha"),
            new Atividade("CNF", "CNF - Confirmar Check List de Entrega Técnica"),
            new Atividade("CTD", "CTD - Campanhas TDOS")
        };

        /// <summary>
        /// The toy_parametro join keeps an event when its dealer is a parameter row's dealer, and
        /// that row either is the filter dealer or points to it through revenda_3s with revenda_2s
        /// = 'S'. So one filter dealer can bring in events from its linked dealers. The company and
        /// dealer ints are placed straight into the SQL text.
        /// </summary>
        public IEnumerable<ToyEventoBriefModel> ListAll(ToyEventoFiltroModel filtroModel)
        {
            string SQL_LIST =
                $@"
                        select 
                          e.EMPRESA as Empresa,
                          e.Revenda as Revenda,
                          e.Status as Status,
                          e.id as Codigo,
                          e.ficha as Ficha,
                          e.dta_evento as DataGeracao,
                          {cacAtividadeModulo.RetornaSQLCaseAtividade("e.evento")} Evento,
                          e.dta_primeiro_envio as DataPrimeiroEnvio,
                          e.dta_ultimo_envio as DataUltimoEnvio,
                          e.tentativas as Envios,
                          e.chassi
                         from toy_lista_eventos e
                        inner join toy_parametro tp on tp.empresa = e.empresa
                                                    and ((tp.revenda_3s = {filtroModel.Revenda}
                                                    and tp.revenda_2s = 'S')
                                                    or tp.revenda = {filtroModel.Revenda})
                                                    and tp.revenda = e.revenda
                      where tp.empresa = {filtroModel.Empresa} ";

            // The status enum is cast to char, so each member's underlying value must be the
            // one-letter code stored in e.status.
            if (filtroModel.Status != ToyMonitorEventoStatus.TODOS)
            {
                SQL_LIST += $" and e.status = '{(char)filtroModel.Status}' ";
            }

            // A record number of 0 means no record filter.
            SQL_LIST += filtroModel.Ficha != 0 ? $" and e.ficha = {filtroModel.Ficha} " : string.Empty; 

            // The date filter applies only when both start and end are given; if only one is
            // given, no date filter is applied. The start is cut to midnight of its day and the
            // end is moved to 23:59:59 of its day, so BETWEEN covers both whole days.
            if(filtroModel.DataGeracaoInicio != null)
            {
                if (filtroModel.DataGeracaoFim != null)
                {
                    DateTime dtaGeracaoInicio = filtroModel.DataGeracaoInicio.Value;
                    dtaGeracaoInicio = new DateTime(dtaGeracaoInicio.Year, dtaGeracaoInicio.Month, dtaGeracaoInicio.Day);
                    DateTime dtaGeracaoFim = filtroModel.DataGeracaoFim.Value;
                    dtaGeracaoFim = new DateTime(dtaGeracaoFim.Year, dtaGeracaoFim.Month, dtaGeracaoFim.Day, 23, 59, 59); //Adiciono <- (Horas, Minutos, Segundos)
                    SQL_LIST += $" and e.dta_evento between {CNPUtils.DataHoraPSql(dtaGeracaoInicio, Conexao.BancoDados())} and " +
                                $" {CNPUtils.DataHoraPSql(dtaGeracaoFim, Conexao.BancoDados())}";
                }
            }

            // Matches the chassis text anywhere in the stored value, with single quotes doubled.
            if (!String.IsNullOrEmpty(filtroModel.Chassi))
                SQL_LIST += $" and e.chassi like '%{filtroModel.Chassi.Replace("'", "''")}%' ";
            if (!String.IsNullOrEmpty(filtroModel.Evento))
            {
                if (filtroModel.Evento == "TVA")
                {
                    SQL_LIST += $" and e.evento in ('TVAC','TVAD','TVAF') ";
                }
                else
                {
                    SQL_LIST += $" and e.evento = '{filtroModel.Evento.Replace("'", "''")}' ";
                }
            }

            // Ordering by id lists events in id order.
            SQL_LIST += $" order by e.id ";

            return Conexao.GetInstance().ObterLista<DTO.Models.Fabrica.Selrozo.ToyEventoBriefModel>(SQL_LIST);
        }

        /// <summary>
        /// Only the XML row with the highest id for the event is joined. An event without any XML
        /// row matches nothing, and the result is whatever Obter returns for an empty query.
        /// </summary>
        public DTO.Models.Fabrica.Selrozo.ToyEventoModel GetById(int id)
        {
            string SQL_SELECT =
                $@"
                        select 
                            e.status as Status,
                            e.dta_evento as DataGeracao,
                            e.tentativas as QuantTransmissoes,
                            e.dta_primeiro_envio as DataPrimeiroEnvio,
                            e.dta_ultimo_envio as DataUltimoEnvio,
                            e.COD_ERRO as CodErro,
                            e.DESC_ERRO as DescErro,
                            e_xml.request as XmlEnviado,
                            e_xml.response as XmlRecebido
                       from TOY_LISTA_EVENTOS e
                      inner join TOY_LISTA_EVENTOS_XML e_xml on e_xml.id_evento = e.id
                      where e_xml.id = (select max(e_xml2.id) from TOY_LISTA_EVENTOS_XML e_xml2 where e_xml2.ID_EVENTO = e.id)
                        and e.id = {id} ";

            return Conexao.GetInstance().Obter<DTO.Models.Fabrica.Selrozo.ToyEventoModel>(SQL_SELECT);
        }

        /// <summary>
        /// The parameter is the event id, not an event code. Rows come newest first, by descending
        /// XML id.
        /// </summary>
        public IEnumerable<DTO.Models.Fabrica.Selrozo.ToyListaEventosXMLModel> ListXMLByEvento(int evento)
        {
            string SQL_SELECT =
                $@"
                     select e_xml.id as Id,
                            e_xml.id_evento as IdEvento,   
                            e_xml.request as Request,
                            e_xml.response as Response
                       from TOY_LISTA_EVENTOS_XML e_xml
                      where e_xml.id_evento = {evento} 
                      order by e_xml.id desc";

            return Conexao.GetInstance().ObterLista<DTO.Models.Fabrica.Selrozo.ToyListaEventosXMLModel>(SQL_SELECT);
        }

        /// <summary>
        /// Events in any other status are left untouched. The update sets status 'P' and clears the
        /// attempt count, and matches on id, company and dealer together.
        /// </summary>
        public void PutStatus(DTO.Models.Fabrica.Selrozo.ToyEventoBriefModel evento)
        {
            //Verifico se o status passado é E (Erro) ou F (Falha)
            if (evento.Status.ToString() == "E" || evento.Status.ToString() == "F")
            {
                string SQL_UPDATE =
                    $@"update toy_lista_eventos set STATUS = 'P', tentativas = 0 where ID = {evento.Codigo} and EMPRESA = {evento.Empresa} and REVENDA = {evento.Revenda}";

                Conexao.GetInstance().ManipulasiData(SQL_UPDATE);
            }
        }

        public DateTime ObterPrimeiraDtaEvento(int Empresa, int Revenda)
        {
            try
            {
                // Now is the fallback when no event date is found.
                DateTime retorno = DateTime.Now;
                DateTime data = DateTime.Now;

                // Only dates later than one hundred years before now are considered. min() returns
                // one row even when nothing matches, with a null value, which the check below
                // turns into the fallback.
                var SQL_Select = $"select min(DTA_EVENTO) as DTA_EVENTO from TOY_LISTA_EVENTOS where DTA_EVENTO > {CNPUtils.DataPSql(data.AddYears(- 100), Conexao.BancoDados())} and EMPRESA = {Empresa} and REVENDA = {Revenda}";

                var dt = Conexao.GetInstance().GetData(SQL_Select);

                // The value is converted through its string form and DateTime.Parse, so it is read
                // with the current culture.
                if((dt.Tables[0].Rows.Count > 0) && (!String.IsNullOrEmpty(dt.Tables[0].Rows[0]["DTA_EVENTO"].ToString())))
                    retorno = DateTime.Parse(dt.Tables[0].Rows[0]["DTA_EVENTO"].ToString());

                return retorno;
            }
            catch (Exception e)  
            {
                // Any failure, including a parse error, is rethrown as a plain Exception. Only the
                // original message is kept, not the original exception.
                throw new Exception($"Falha ao buscar a data do primeiro evento TOY_LISTA_EVENTOS. {e.Message}");
            }
        }
    }
}
