/*
 * Reads, inserts, updates and deletes rows of VEI_CHECK_LIST, keyed by empresa, revenda and
 * checklist number, and builds a multiple-choice SelRegistro lookup over the same rows. Every
 * query here goes through Conexao.GetInstance() rather than the DbContext given to the base class.
 * Each write is followed by FuncoesGerais.GravaLogAlteracao with an operation letter (I, A or E),
 * the table name and a dash-joined key. Put and Delete read the current row first so the log gets
 * the state before the change, and GetSelectString supplies the shared column list to which they
 * append a WHERE clause.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.Geral;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiCheckListModulo : BaseModulo
    {
        /// <summary>
        /// Chains with a null context; the methods below never touch DbContext, so they still reach
        /// the database through Conexao.
        /// </summary>
        public VeiCheckListModulo() : this(null) { }
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
        System.Data.DataSet dataReturned = new System.Data.DataSet();

        public VeiCheckListModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Returns all checklists of one empresa and revenda ordered by checklist number; the
        /// aliases map the columns onto VeiItensCheckListModel properties.
        /// </summary>
        public List<VeiItensCheckListModel> Get(int empresa, int revenda)
        {
            string strComando = $@"SELECT EMPRESA AS empresa,
                                REVENDA AS revenda,
                                CHECKLIST AS checklist,
                                DES_CHECKLIST AS desChecklist
                                FROM VEI_CHECK_LIST
                                WHERE empresa = {empresa}
                                AND revenda = {revenda}
                                ORDER BY CHECKLIST";

            return Conexao.GetInstance().ObterLista<VeiItensCheckListModel>(strComando);
        }

        public void Post(VeiItensCheckListModel veiCheckListModel)
        {
            string strCommand = $@"INSERT INTO VEI_CHECK_LIST ( EMPRESA, REVENDA, CHECKLIST, DES_CHECKLIST )
                                    VALUES ( :empresa, :revenda, :checklist, :desChecklist )";

            Conexao.GetInstance().Execute<VeiItensCheckListModel>(strCommand, veiCheckListModel);

         // Logs the insert with the new model as both before and after value; with empresa 1,
         // revenda 2 and checklist 5 the logged key is "1-2-5".
         _funcoesGerais.GravaLogAlteracao(veiCheckListModel.empresa, veiCheckListModel.revenda, "I", "VEI_CHECK_LIST", $"{veiCheckListModel.empresa}-{veiCheckListModel.revenda}-{veiCheckListModel.checklist}", veiCheckListModel, veiCheckListModel);
        }

        public void Put(VeiItensCheckListRequest veiCheckListResponse)
        {


            // The current row is read by its old checklist number before the update; read
            // afterwards, a row renumbered to checklistUpdate would not be found and the log would
            // lack the previous values.
            string strCommand = GetSelectString() + $" WHERE EMPRESA = {veiCheckListResponse.empresa} and REVENDA = {veiCheckListResponse.revenda} and CHECKLIST = {veiCheckListResponse.checklist}";

            var veiCheckListModel = Conexao.GetInstance().Obter<VeiItensCheckListModel>(strCommand);

            // The row is located by checklist and rewritten with checklistUpdate, so the checklist
            // number itself can change.
            string strCommand2 = @"UPDATE VEI_CHECK_LIST SET CHECKLIST = :checklistUpdate, 
                                    DES_CHECKLIST = :desChecklist 
                                    WHERE EMPRESA = :empresa 
                                    AND REVENDA = :revenda 
                                    AND CHECKLIST = :checklist";

            Conexao.GetInstance().Execute<VeiItensCheckListRequest>(strCommand2, veiCheckListResponse);

            // The after-image for the log takes its checklist number from checklistUpdate.
            VeiItensCheckListModel veiCheckList = new VeiItensCheckListModel();
            veiCheckList.empresa = veiCheckListResponse.empresa;
            veiCheckList.revenda = veiCheckListResponse.revenda;
            veiCheckList.checklist = veiCheckListResponse.checklistUpdate;
            veiCheckList.desChecklist = veiCheckListResponse.desChecklist;

            // The logged key keeps the old number: checklist 5 renumbered to 7 under empresa 1 and
            // revenda 2 logs key "1-2-5" with an after-image holding 7.
            _funcoesGerais.GravaLogAlteracao(veiCheckListResponse.empresa, veiCheckListResponse.revenda, "A", "VEI_CHECK_LIST", $"{veiCheckListResponse.empresa}-{veiCheckListResponse.revenda}-{veiCheckListResponse.checklist}", veiCheckListModel, veiCheckList);
        }

        /// <summary>
        /// Reports whether a row with this full key exists by treating a null result from Obter as
        /// absent.
        /// </summary>
        public bool VerificaBanco(int empresa, int revenda, int checklist)
        {
            string strCommand = GetSelectString() + $" WHERE EMPRESA = {empresa} AND REVENDA = {revenda} AND CHECKLIST = {checklist}";

            var validaBanco = Conexao.GetInstance().Obter<VeiItensCheckListRequest>(strCommand, true);

            if (validaBanco == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shared SELECT ending at FROM; Put, VerificaBanco and Delete append their own key filter.
        /// </summary>
        private static string GetSelectString()
        {
            return @"SELECT 
                        EMPRESA AS empresa,
                        REVENDA AS revenda,
                        CHECKLIST AS checklist,
                        DES_CHECKLIST AS desChecklist
                        FROM VEI_CHECK_LIST";
        }

        public void Delete(int empresa, int revenda, int checklist)
        {
            string strCommand = GetSelectString() + $" WHERE EMPRESA = {empresa} and REVENDA = {revenda} and CHECKLIST = {checklist}";

            // Captures the row before it is deleted so the log, under operation E, still has its
            // values as before and after image.
            var veiCheckListModel = Conexao.GetInstance().Obter<VeiItensCheckListModel>(strCommand);

            string strCommand2 = $@"DELETE FROM VEI_CHECK_LIST
                                    WHERE EMPRESA = {empresa}
                                    AND REVENDA = {revenda}
                                    AND CHECKLIST = {checklist}";

            Conexao.GetInstance().ManipulasiData(strCommand2);


            _funcoesGerais.GravaLogAlteracao(empresa, revenda, "E", "VEI_CHECK_LIST", $"{empresa}-{revenda}-{checklist}", veiCheckListModel, veiCheckListModel);
        }


        /// <summary>
        /// Fills every SelRegistro setting before calling execute() and returns the filled object:
        /// numeric keys, ';' between fields, ',' between records, multiple choice, with
        /// filtro.Selecionados passed through as fSelecionados.
        /// </summary>
        public SelRegistro SelRegistroCheckList(SelRegistroCheckListModel filtro)
         {
             string strCommand = $@" SELECT distinct(CHECKLIST), 
                                 DES_CHECKLIST
                            FROM VEI_CHECK_LIST 
                           WHERE EMPRESA = {filtro.Empresa}
                             AND REVENDA = {filtro.Revenda}
                        ORDER BY DES_CHECKLIST ";

             SelRegistro selRegistro = new SelRegistro();
             selRegistro.fChaveTipoString = false;
             selRegistro.fCampoChave = "Checklist";
             selRegistro.fCampoDescricao = "Descricao";
             selRegistro.fSeparadorCampo = ";";
             selRegistro.fSeparadorRegistro = ",";
             selRegistro.fCommandText = strCommand;
             selRegistro.Colunas = new[] { "Checklist", "Descrição" };
             selRegistro.fIndice = 0;
             selRegistro.fMultiplaEscolha = true;
             selRegistro.fSelecionados = filtro.Selecionados;
             selRegistro.execute();

             return selRegistro;
         }

         /// <summary>
         /// Standalone variant of the lookup that carries its own Empresa, Revenda and Selecionados
         /// and takes another instance as filter; its query aliases the columns and has no
         /// DISTINCT.
         /// </summary>
         public class SelRegistroCheckListModulo
         {
             public int Empresa { get; set; }
             public int Revenda { get; set; }
             public string Selecionados { get; set; }

             public SelRegistro SelRegistroCheckList(SelRegistroCheckListModulo filtro)
             {
                 SelRegistro selRegistro = new SelRegistro();
                 selRegistro.fChaveTipoString = false;
                 selRegistro.fCampoChave = "Checklist";
                 selRegistro.fCampoDescricao = "Descricao";
                 selRegistro.fSeparadorCampo = ";";
                 selRegistro.fSeparadorRegistro = ",";
                 selRegistro.fCommandText = $@"SELECT CHECKLIST AS Checklist,
                                             DES_CHECKLIST as DesChecklist
                                      FROM VEI_CHECK_LIST 
                                      WHERE EMPRESA = {filtro.Empresa}
                                        AND REVENDA = {filtro.Revenda}
                                        ORDER BY DES_CHECKLIST";
                 selRegistro.Colunas = new[] { "Checklist", "Descrição" };
                 selRegistro.fIndice = 0;
                 selRegistro.fMultiplaEscolha = true;
                 selRegistro.fSelecionados = filtro.Selecionados;
                 selRegistro.execute();

                 return selRegistro;
             }
         }
     }
}
