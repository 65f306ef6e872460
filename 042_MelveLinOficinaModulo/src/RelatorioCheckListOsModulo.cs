/*
 * Builds the vehicle checklist report for one contact and a caller-chosen checklist type, reading
 * everything through dedicated modules rather than inline SQL. PopulaDataSet requires at least one
 * checklist header and throws a 412 error otherwise. It then fills a header from the first
 * checklist, the dealership names and the logged-in user's name, adds one row per checklist item,
 * and loads customer and vehicle data. GeraRelatorio creates the dataset, has it filled and
 * renders it under the report name.
 */
namespace MelveLin.Oficina.Modulo
{
    using MelveLin.DTO.Models.Oficina;
    using MelveLin.ExceptionManager;
    using MelveLin.Geral.Modulos;
    using MelveLin.Geral.Modulos.Cadastro.Usuarios;
    using MelveLin.Infra.Interfaces;
    using MelveLin.Infra.Modulos;
    using MelveLin.Utils;
    using System.Collections.Generic;

    public class RelatorioCheckListOsModulo : BaseModulo
    {
        private const string NOME_RELATORIO = "RelatorioCheckListOs";
        private RelCheckListOSDS relCheckListOSDataSet;
        /// <summary>
        /// Each helper module is built once per instance on the same database context, so every
        /// lookup in a report shares that context.
        /// </summary>
        private readonly GerRevendaModulo gerRevendaModulo;
        private readonly OfiCheckVeiculoItemModulo ofiCheckVeiculoItemModulo;
        private readonly OfiAtendimentoModulo ofiAtendimentoModulo;
        private readonly OfiCheckVeiculoModulo ofiCheckVeiculoModulo;
        private readonly GerUsuarioModulo gerUsuarioModulo;

        public RelatorioCheckListOsModulo() : base()
        {
            gerRevendaModulo = new GerRevendaModulo(DbContext);
            ofiCheckVeiculoItemModulo = new OfiCheckVeiculoItemModulo(DbContext);
            ofiAtendimentoModulo = new OfiAtendimentoModulo(DbContext);
            ofiCheckVeiculoModulo = new OfiCheckVeiculoModulo(DbContext);
            gerUsuarioModulo = new GerUsuarioModulo(DbContext);
        }

        /// <summary>
        /// The helpers here are built on the dbContext parameter directly, passing the same context
        /// that was handed to the base class.
        /// </summary>
        public RelatorioCheckListOsModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            gerRevendaModulo = new GerRevendaModulo(dbContext);
            ofiCheckVeiculoItemModulo = new OfiCheckVeiculoItemModulo(dbContext);
            ofiAtendimentoModulo = new OfiAtendimentoModulo(dbContext);
            ofiCheckVeiculoModulo = new OfiCheckVeiculoModulo(dbContext);
            gerUsuarioModulo = new GerUsuarioModulo(dbContext);
        }

        public byte[] GeraRelatorio(int empresa, int revenda, long contato, char tipo)
        {
            // A new dataset on every call keeps rows from a previous report on this instance out
            // of the new one.
            relCheckListOSDataSet = new RelCheckListOSDS();

            PopulaDataSet(empresa, revenda, contato, tipo);

            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, relCheckListOSDataSet);
        }

        private void PopulaDataSet(int empresa, int revenda, long contato, char tipo)
        {
            RelatorioCheckListModel cabecalho = new RelatorioCheckListModel();
            List<RelatorioCheckListItensModel> checkList = new List<RelatorioCheckListItensModel>();

            List<CheckList> ofiCheckVeiculoLista = ofiCheckVeiculoModulo.ObterCheckVeiculo(empresa, revenda, contato, tipo);
            // A null or empty checklist list stops the report with HTTP 412 before any dataset
            // table is filled.
            if (ofiCheckVeiculoLista == null || ofiCheckVeiculoLista.Count == 0)
            {
                throw new BeltaroException("Veículo não possui checklist efetuado!", httpStatusCode: 412);
            }

            // Only the first checklist supplies the realization date, and its date is expected to
            // have a value here.
            cabecalho.DataRealizacao = ofiCheckVeiculoLista[0].DtaRealizacao.Value.ToString("dd/MM/yyyy HH:mm:ss");
            cabecalho.RazaoSocial = gerRevendaModulo.RetornaRazaoSocial(empresa, revenda);
            cabecalho.NomeFantasia = gerRevendaModulo.RetornaNomeFantasia(empresa, revenda);
            // Only 'E' prints as "Entrega"; every other type code prints as "Recebimento".
            cabecalho.Tipo = tipo == 'E' ? "Entrega" : "Recebimento";

            // The context user must be numeric text, since it is parsed to int before the name
            // lookup.
            cabecalho.UserName = gerUsuarioModulo.ObterNomeUsuario(int.Parse(ContextRequest.ContextUser()));

            // The item query receives the same type as the header query, so header and items
            // describe the same checklist; the last argument is passed as null.
            var ofiCheckVeiculoItem = ofiCheckVeiculoItemModulo.ObterListaOfiChkVeiculoItem(empresa, revenda, contato, tipo, null);
            foreach (DTO.Models.Oficina.Checklist.OfiChkVeiculoItemModel item in ofiCheckVeiculoItem)
            {
                // An item counts as checked only when its situation is 'F'.
                checkList.Add(new RelatorioCheckListItensModel() {
                    Id = item.Checklist,
                    Ordem = item.Ordem,
                    Descricao = item.DesChecklist,
                    Observacao = item.Observacao,
                    IsCheck = (item.Situacao == 'F')
                });
            }

            // One customer/vehicle record is loaded and then inserted into both the Cliente and
            // Veiculo tables below.
            DadosClienteVeiculo dadosCliente = ofiAtendimentoModulo.ObterDadosClienteVeiculo(empresa, revenda, contato);

            GerenciadorDataSet.Insere(relCheckListOSDataSet.CheckListOS, cabecalho);
            GerenciadorDataSet.Insere(relCheckListOSDataSet.CheckListOSItens, checkList.ToArray());
            GerenciadorDataSet.Insere(relCheckListOSDataSet.Cliente, dadosCliente);
            GerenciadorDataSet.Insere(relCheckListOSDataSet.Veiculo, dadosCliente);
        }
    }
}
