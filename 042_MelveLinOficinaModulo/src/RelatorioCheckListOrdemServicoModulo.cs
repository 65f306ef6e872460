/*
 * Builds the vehicle checklist report for an attendance contact, always for checklists of type
 * 'E'. PopulaDataSet reads the checklist date, the dealership names and the current user's name
 * into a header, loads the checklist items joined with their catalog descriptions, and fetches
 * customer and vehicle data through ObterDadosClienteVeiculo. The header, the item list and the
 * customer data are inserted into the tables of a dataset that GeraRelatorio creates new for each
 * call and then renders. The request object supplies the Empresa, Revenda and Contato values used
 * as query parameters.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Reads its data with inline SQL through DbContext and only depends on GerRevendaModulo for
    /// the dealership names.
    /// </summary>
    public class RelatorioCheckListOrdemServicoModulo : BaseModulo
    {
        private const string NOME_RELATORIO = "RelatorioCheckListOrdemServico";
        /// <summary>
        /// Recreated by each GeraRelatorio call and filled by PopulaDataSet before it is rendered.
        /// </summary>
        private RelCheckListOSDS relCheckListOSDataSet;
        private readonly MelveLin.Geral.Modulos.GerRevendaModulo gerRevendaModulo;

        /// <summary>
        /// GerRevendaModulo is built on the DbContext exposed by the base class, so both
        /// constructors give it the same context the queries here use.
        /// </summary>
        public RelatorioCheckListOrdemServicoModulo() : base()
        {
            gerRevendaModulo = new MelveLin.Geral.Modulos.GerRevendaModulo(DbContext);
        }

        public RelatorioCheckListOrdemServicoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            gerRevendaModulo = new MelveLin.Geral.Modulos.GerRevendaModulo(DbContext);
        }

        public byte[] GeraRelatorio(ObterOrdemServicoResponse request)
        {
            // A fresh dataset per call means a second report from the same instance starts with
            // empty tables.
            relCheckListOSDataSet = new RelCheckListOSDS();

            PopulaDataSet(request);

            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, relCheckListOSDataSet);
        }

        private void PopulaDataSet(ObterOrdemServicoResponse request)
        {
            RelatorioCheckListModel cabecalho = new RelatorioCheckListModel();
            List<RelatorioCheckListItensModel> checkList = new List<RelatorioCheckListItensModel>();
            RelatorioCheckListItensModel item;

            // The type filter is fixed to 'E' in the SQL, so only the checklist of that type is
            // considered whatever the request holds.
            string queryDataRealizacao = " select DTA_REALIZACAO from OFI_CHECK_VEICULO where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato and TIPO = 'E' ";

            // The request object itself is passed as the parameter source for :Empresa, :Revenda
            // and :Contato.
            IDictionary<string, object> retorno = this.DbContext.ToDictionary(queryDataRealizacao, request);
            
            // The realization date is written with seconds, in the form dd/MM/yyyy HH:mm:ss.
            cabecalho.DataRealizacao = Convert.ToDateTime(retorno["DTA_REALIZACAO"]).ToString("dd/MM/yyyy HH:mm:ss");
            cabecalho.RazaoSocial = gerRevendaModulo.RetornaRazaoSocial(request.Empresa, request.Revenda);
            cabecalho.NomeFantasia = gerRevendaModulo.RetornaNomeFantasia(request.Empresa, request.Revenda);

            // The user name is taken from the first row of the first table that ObterUsuarioNome
            // returns, using its NOME column.
            UsuariosModulo usuariosModulo = new();
            DataSet dsUsuarioNome = new();
            dsUsuarioNome = usuariosModulo.ObterUsuarioNome();
            cabecalho.UserName = dsUsuarioNome.Tables[0].Rows[0]["NOME"].ToString();

            // Items are inner-joined to VEI_CHECK_LIST on empresa, revenda and checklist code, so
            // an item with no catalog entry is left out of the report. Sorting by ORDEM, then by
            // realization date, fixes the printed sequence.
            string queryItensCheckList = @"SELECT CVI.EMPRESA,
                           CVI.REVENDA,
                           CVI.CONTATO,
                           CVI.TIPO,
                           CVI.DTA_REALIZACAO,
                           CVI.ORDEM,
                           CVI.CHECKLIST,
                           CVI.SITUACAO,
                           CVI.OBSERVACAO,
                           VCL.DES_CHECKLIST as Descricao
                      FROM OFI_CHECK_VEICULO_ITEM CVI,
                           VEI_CHECK_LIST VCL 
                     WHERE CVI.EMPRESA = :Empresa
                       AND CVI.REVENDA = :Revenda
                       AND CVI.CONTATO = :Contato
                       AND CVI.TIPO = 'E'
                       AND VCL.EMPRESA = CVI.EMPRESA
                       AND VCL.REVENDA = CVI.REVENDA
                       AND VCL.CHECKLIST = CVI.CHECKLIST
                  ORDER BY CVI.ORDEM, CVI.DTA_REALIZACAO";

            var ofiCheckVeiculoItem = DbContext.ObterLista<ItemCheckList>(queryItensCheckList, request);

            // Each query row becomes one report item, and the item's Id is its checklist code.
            foreach (var item2 in ofiCheckVeiculoItem)
            {
                item = new RelatorioCheckListItensModel();
                item.Id = item2.CheckList;
                item.Ordem = item2.Ordem;
                item.Descricao = item2.Descricao;
                item.Observacao = item2.Observacao;
                // Only situation 'F' prints as checked; every other code prints as unchecked.
                item.IsCheck = (item2.Situacao == 'F');

                checkList.Add(item);
            }

            // Customer data is read after the items, but nothing is inserted until all data has
            // been gathered.
            var dadosCliente = ObterDadosClienteVeiculo(request);

            // The header goes in as a single row, while the items go in as an array with one row
            // per checklist item.
            GerenciadorDataSet.Insere(relCheckListOSDataSet.CheckListOS, cabecalho);
            GerenciadorDataSet.Insere(relCheckListOSDataSet.CheckListOSItens, checkList.ToArray());
            GerenciadorDataSet.Insere(relCheckListOSDataSet.Cliente, dadosCliente);
            // The same customer/vehicle object feeds both the Cliente and Veiculo tables, because
            // one query returns the customer and vehicle columns together.
            GerenciadorDataSet.Insere(relCheckListOSDataSet.Veiculo, dadosCliente);
        }

        /// <summary>
        /// Public, so it can be called without building the whole report; it returns one combined
        /// customer and vehicle record for the contact.
        /// </summary>
        public RelatorioCheckListDadosClienteVeiculo ObterDadosClienteVeiculo(ObterOrdemServicoResponse request)
        {
            // OFI_ORDEM_SERVICO is left-joined, so an attendance that has no service order still
            // returns a row, with OS number, emission date and mileage empty. The model, customer
            // contact and customer joins are inner joins, so any missing one yields no row.
            string queryCliente = @" select CCO.CLIENTE as               Cliente,
                                   FCL.NOME as                  Nome,
                                   FCL.LOGRADOURO_ENTREGA as    Logradouro,
                                   FCL.COMPLEMENTO_ENTREGA as   Complemento,
                                   FCL.BAIRRO_ENTREGA as        Bairro,
                                   FCL.CEP_ENTREGA as           CEP,
                                   FCL.MUNICIPIO_ENTREGA as     Municipio,
                                   FCL.UF_ENTREGA as            UF,
                                   FCL.DDD_TELEFONE as          DDD,
                                   FCL.TELEFONE as              Telefone,
                                   FCL.RAMAL as                 Ramal,
                                   OAT.PLACA as                 Placa,
                                   OAT.CHASSI as                Chassi,
                                   OAT.ANO_FABRICACAO as        AnoFabricacao,
                                   OAT.ANO_MODELO as            AnoModelo,
                                   OAT.COD_FROTA as             CodigoFrota,
                                   OAT.MODELO as                Modelo,
                                   VMO.DES_MODELO as            DescricaoModelo,
                                   OOS.NRO_OS as                NumeroOS,
                                   OOS.DTA_EMISSAO as           DataEmissaoOS,
                                   OOS.KILOMETRAGEM as          KM
                              from OFI_ATENDIMENTO OAT left outer join OFI_ORDEM_SERVICO OOS  on OOS.EMPRESA = OAT.EMPRESA
                                                                                             and OOS.REVENDA = OAT.REVENDA
                                                                                             and OOS.CONTATO = OAT.CONTATO,
                                   VEI_MODELO VMO,
                                   CAC_CONTATO CCO, FAT_CLIENTE FCL
                             where OAT.EMPRESA  = :Empresa
                               and OAT.REVENDA  = :Revenda
                               and OAT.CONTATO  = :Contato
                               and VMO.EMPRESA  = OAT.EMPRESA
                               and VMO.MODELO   = OAT.MODELO
                               and CCO.EMPRESA  = OAT.EMPRESA
                               and CCO.REVENDA  = OAT.REVENDA
                               and CCO.CONTATO  = OAT.CONTATO
                               and FCL.CLIENTE  = CCO.CLIENTE ";

            RelatorioCheckListDadosClienteVeiculo dadosCliente = this.DbContext.Obter<RelatorioCheckListDadosClienteVeiculo>(queryCliente, request);
            // string.Format prints null parts as empty, so DDD "11" with phone "5555" gives
            // "11-5555", and a missing DDD gives "-5555".
            dadosCliente.TelefoneCompleto = string.Format("{0}-{1}", dadosCliente.DDD, dadosCliente.Telefone);
            // The emission date comes back as text and is empty when there is no service order;
            // otherwise it is parsed and rewritten as a short date in the current culture.
            if (!string.IsNullOrEmpty(dadosCliente.DataEmissaoOS))
                dadosCliente.DataEmissaoOS = Convert.ToDateTime(dadosCliente.DataEmissaoOS).ToShortDateString();

            return dadosCliente;
        }
    }
}
