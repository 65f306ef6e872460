/*
 * Reads and maintains vehicle usage types in OFI_TIPO_USO_VEICULO, where each row is keyed by
 * company, dealership and usage type code. GetSelectString supplies the shared column-to-property
 * aliasing for the list query and for the single-row reads that come before updates and deletes.
 * Every write is followed by a change-log call through the FuncoesGerais instance. Updates and
 * deletes read the stored row first so the log can receive it. SelRegistroTipoUsoVeiculo builds a
 * picker component over the same table for one company and dealership.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
namespace MelveLin.Oficina.Modulo
{
    public class OfiTipoUsoVeiculoModulo : BaseModulo
    {
        /// <summary>
        /// Shared by the insert, update and delete paths to record a change-log entry after each
        /// statement runs. The log key is built from the row's key fields, so company 1, dealership
        /// 2 and type 5 give 1-2-5.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        public OfiTipoUsoVeiculoModulo() : this(null) { }
        public OfiTipoUsoVeiculoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
        public List<OfiTipoUsoVeiculoModel> GetOfiMntTipoUsoVeiculo(int empresa, int revenda)
        {
            string sql = GetSelectString() + $" WHERE EMPRESA={empresa} and REVENDA={revenda}";
            return DbContext.ObterLista<OfiTipoUsoVeiculoModel>(sql);
        }
        /// <summary>
        /// Aliases each column to the matching OfiTipoUsoVeiculoModel property name so query
        /// results map onto the model. The trailing space lets callers append a WHERE clause
        /// directly.
        /// </summary>
        private static string GetSelectString()
        {
            return @"select
                        EMPRESA as Empresa,
                        REVENDA as Revenda,
                        TIPO_USO as TipoUso,
                        DES_TIPO_USO as DesTipoUso,
                        CODIGO_MYHONDA as CodigoMyLorneren
                     from OFI_TIPO_USO_VEICULO ";
        }

        public void PostOfiMntTipoUsoVeiculo(OfiTipoUsoVeiculoModel model)
        {
            string sql = @"insert into OFI_TIPO_USO_VEICULO 
                                    ( EMPRESA , REVENDA , TIPO_USO , DES_TIPO_USO, CODIGO_MYHONDA )
                                values
                                    (:Empresa, :Revenda, :TipoUso, :DesTipoUso, :CodigoMyLorneren)";

            DbContext.Execute(sql, model);
            _funcoesGerais.GravaLogAlteracao(model.Empresa,model.Revenda, "I","OFI_TIPO_USO_VEICULO", $"{model.Empresa}-{model.Revenda}-{model.TipoUso}", model, model);
        }

        public void PutOfiMntTipoUsoVeiculo(OfiTipoUsoVeiculoModel model, int tipoUso)
        {
            // Reads the row as it stands before the update, using the tipoUso argument rather than
            // model.TipoUso, because the update below may change the stored type code.
            OfiTipoUsoVeiculoModel modelDepois = DbContext.Obter<OfiTipoUsoVeiculoModel>($"{GetSelectString()} where EMPRESA = {model.Empresa} and REVENDA = {model.Revenda} and TIPO_USO = {tipoUso}");
            // TIPO_USO is both set from the model and matched against tipoUso, so a call with
            // tipoUso 3 and model.TipoUso 4 moves the row to code 4. The log key then carries the
            // new code.
            string sql = $@"update OFI_TIPO_USO_VEICULO set
                                    TIPO_USO = :TipoUso,
                                    DES_TIPO_USO = :DesTipoUso,
                                    CODIGO_MYHONDA = :CodigoMyLorneren
                                where
                                    EMPRESA = :Empresa and
                                    REVENDA = :Revenda and
                                    TIPO_USO = {tipoUso}";

            DbContext.Execute(sql, model);
            _funcoesGerais.GravaLogAlteracao(model.Empresa,model.Revenda, "A","OFI_TIPO_USO_VEICULO", $"{model.Empresa}-{model.Revenda}-{model.TipoUso}", modelDepois, model);
        }

        public void DeleteOfiMntTipoUsoVeiculo(int empresa, int revenda, int tipoUso)
        {   
        
            // Fetched before the delete, since the row no longer exists afterwards. It is passed
            // as both log arguments.
            OfiTipoUsoVeiculoModel modelDepois = DbContext.Obter<OfiTipoUsoVeiculoModel>($"{GetSelectString()} where EMPRESA = {empresa} and REVENDA = {revenda} and TIPO_USO = {tipoUso}");
            string sql = $@"delete from OFI_TIPO_USO_VEICULO 
                                where
                                    EMPRESA = {empresa} and
                                    REVENDA = {revenda} and
                                    TIPO_USO = {tipoUso}";

            DbContext.Execute(sql);
            _funcoesGerais.GravaLogAlteracao(empresa,revenda, "E","OFI_TIPO_USO_VEICULO", $"{empresa}-{revenda}-{tipoUso}", modelDepois, modelDepois);
        }

        public bool VerificaBanco(int empresa, int revenda, int tipoUso)
        {
            return ExisteRegistro("OFI_TIPO_USO_VEICULO",$"EMPRESA = {empresa} and REVENDA = {revenda} and TIPO_USO = {tipoUso}");
        }



        public SelRegistro SelRegistroTipoUsoVeiculo(SelRegistroTipoUsoVeiculoModel pFiltro, bool multiplaEscolha = false)
        {
            string commandText = $@" select TIPO_USO as TipoUso,
                                 DES_TIPO_USO as DesTipoUso
                            from OFI_TIPO_USO_VEICULO 
                           where EMPRESA = {pFiltro.Empresa} 
                             and REVENDA = {pFiltro.Revenda} 
                           order by TIPO_USO";

            SelRegistro sel = new SelRegistro
            {
                fChaveTipoString = false,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fMultiplaEscolha = multiplaEscolha,
                fCampoChave = "Cód.",
                fCampoDescricao = "Descrição",
                Colunas = new string[] { "Cód.", "Descrição" },
                fCommandText = commandText,
                fSelecionados = pFiltro.Selecionados

            };
            sel.execute();

            return sel;
        }
    }
}
