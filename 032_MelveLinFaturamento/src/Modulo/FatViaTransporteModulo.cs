/*
 * Reads and maintains the FAT_VIA_TRANSPORTE table. It covers listing, insert, update, delete, an
 * existence check, a selection dialog, a single-column lookup and a combo list. Insert, update and
 * delete each write a change-log entry through FuncoesGerais after their statement runs. Update
 * and delete first read the current row so the log can hold the values as they were.
 * GetSelectString supplies the shared aliased column list, and callers append their own where or
 * order clause to it.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using MelveLin.Geral;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;

namespace MelveLin.Faturamento.Modulo
{
    public class FatViaTransporteModulo : BaseModulo
    {
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        public FatViaTransporteModulo(IMelveLinDbContext dbContext = null) : base(dbContext)
        {
        }

        public List<FatViaTransporteModel> GetFatViaTransporte()
        {
            // The trailing space in the select string keeps the appended order by clause apart
            // from the table name.
            var commandText = GetSelectString() + " order by VIA_TRANSPORTE";
            return DbContext.ObterLista<FatViaTransporteModel>(commandText);
        }

        private static string GetSelectString()
        {
            // Each column is aliased to a property name of FatViaTransporteModel, the type every
            // caller here reads these rows into.
            return @"select 
                        VIA_TRANSPORTE as ViaTransporte,
                        DES_VIA_TRANSPORTE as DesViaTransporte,
                        COD_MODAL_ANP as CodModalAnp,
                        TIPO_VIA_TRANSPORTE_DI as TipoViaTransporteDi
                    from FAT_VIA_TRANSPORTE ";
        }

        public void PostFatViaTransporte(FatViaTransporteModel model)
        {
            var query = @"insert into FAT_VIA_TRANSPORTE 
                                    ( VIA_TRANSPORTE , DES_VIA_TRANSPORTE , COD_MODAL_ANP, TIPO_VIA_TRANSPORTE_DI )
                                values
                                    (:ViaTransporte, :DesViaTransporte, :CodModalAnp, :TipoViaTransporteDi)";

            DbContext.Execute(query, model);
            // The model is passed as both the before and the after image, since an insert has no
            // prior row; the logged key is the new ViaTransporte.
            _funcoesGerais.GravaLogAlteracao(1, 1, "I", "FAT_VIA_TRANSPORTE", model.ViaTransporte.ToString(), model, model);
        }

        public void PutFatMntViaTransporte(FatViaTransporteModel model, int ViaTransporte)
        {
            // The current row is read before the update runs, so the log receives the values as
            // they were before the change.
            var dadosAntigos = DbContext.Obter<FatViaTransporteModel>($"{GetSelectString()} where VIA_TRANSPORTE = {ViaTransporte}");
            // The SET list includes VIA_TRANSPORTE itself, so the key can change: the row is found
            // by the ViaTransporte argument, while the new key comes from model.ViaTransporte,
            // which is also the key written to the log.
            var query = $@"update FAT_VIA_TRANSPORTE set
                                    VIA_TRANSPORTE = :ViaTransporte,
                                    DES_VIA_TRANSPORTE = :DesViaTransporte,
                                    COD_MODAL_ANP = :CodModalAnp,
                                    TIPO_VIA_TRANSPORTE_DI = :TipoViaTransporteDi
                                where
                                    VIA_TRANSPORTE = {ViaTransporte}";

            DbContext.Execute(query, model);
            _funcoesGerais.GravaLogAlteracao(1, 1, "A", "FAT_VIA_TRANSPORTE", model.ViaTransporte.ToString(), dadosAntigos, model);
        }

        public void DeleteFatViaTransporte(int ViaTransporte)
        {
            // The row is read before it is deleted, and that snapshot is then logged as both the
            // old and the new data because nothing remains afterwards.
            var dadosAntigos = DbContext.Obter<FatViaTransporteModel>($"{GetSelectString()} where VIA_TRANSPORTE = {ViaTransporte}");
            var query = $@"delete from FAT_VIA_TRANSPORTE 
                                where
                                     VIA_TRANSPORTE = {ViaTransporte}";

            DbContext.Execute(query);
            _funcoesGerais.GravaLogAlteracao(1, 1, "E", "FAT_VIA_TRANSPORTE", ViaTransporte.ToString(), dadosAntigos, dadosAntigos);
        }

        public bool VerificaBanco(int ViaTransporte)
        {
            var cmd = GetSelectString() + $" where VIA_TRANSPORTE={ViaTransporte}";
            // This query runs through the Conexao instance rather than this module's DbContext;
            // the result is true when a row with that key comes back.
            var dto = Conexao.GetInstance().Obter<FatViaTransporteModel>(cmd);
            return dto != null;
        }

        public SelRegistro ObterSelRegistro(FatViaTransporteSelRegistro request, int indice = 0)
        {
            var selRegistro = new SelRegistro();
            selRegistro.fChaveTipoString = false;
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.fCampoChave = "Código";
            selRegistro.fCampoDescricao = "Descrição";
            selRegistro.fCaption = "Selecione um Registro";
            selRegistro.Colunas = new string[2] { "Código", "Descrição" };
            // The key column comes first and the description second, matching the order of the two
            // Colunas headers.
            selRegistro.fCommandText = "select VIA_TRANSPORTE, DES_VIA_TRANSPORTE from FAT_VIA_TRANSPORTE ";
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = request.MultiplaEscolha;
            selRegistro.fSelecionados = request.Selecionados;

            // Index 1 only relabels the caption and the key column header; the command, key
            // settings and fIndice stay as set above.
            if (indice == 1)
            {
                selRegistro.fCampoDescricao = "Descrição";
                selRegistro.fCaption = "Seleção Via Transporte";
                selRegistro.Colunas = new string[2] { "Via Transporte", "Descrição" };
            }


            selRegistro.execute();

            return selRegistro;
        }

        public int? GetTipoViaTransporteDi(int viaTransporte)
        {
            var query = @" select TIPO_VIA_TRANSPORTE_DI
                     from FAT_VIA_TRANSPORTE
                    where VIA_TRANSPORTE = :viaTransporte
                    order by VIA_TRANSPORTE";

            // The nullable result type lets a null TIPO_VIA_TRANSPORTE_DI value come back as null
            // instead of a number.
            var tipoViaTransporteDi = DbContext.ObterScalar<int?>(query, new { viaTransporte });
            return tipoViaTransporteDi;

        }

        public List<ComboFatViaTransporte> ComboFatViaTransporte()
        {
            // Rows whose VIA_TRANSPORTE is zero or negative are left out of the combo, and unlike
            // GetFatViaTransporte the list has no order by.
            var query = @"select 
                        VIA_TRANSPORTE as ViaTransporte,
                        DES_VIA_TRANSPORTE as DesViaTransporte
                      from FAT_VIA_TRANSPORTE
                       where VIA_TRANSPORTE > 0 ";

            return DbContext.ObterLista<ComboFatViaTransporte>(query);
        }
    }
}
