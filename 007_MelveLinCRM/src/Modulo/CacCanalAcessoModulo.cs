/*
 * Maintains access channels per company in CAC_CANAL_ACESSO and records each insert, update and
 * delete through FuncoesGerais.GravaLogAlteracao. Update and delete read the current row first,
 * because the log needs that before-image. They then execute the change and log it. Company and
 * channel numbers are interpolated straight into SQL text, while model fields go in as ':'-named
 * parameters. SelRegistroCacCanalAcesso configures and runs a SelRegistro lookup over active
 * channels.
 */
using Dapper;
using MelveLin.DTO.Models.CRM;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Linq;

namespace MelveLin.CRM.Modulo
{
    public class CacCanalAcessoModulo : BaseModulo
    {
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        public CacCanalAcessoModel[] GetCanalAcesso(int empresa)
        {
            string sql = $@"SELECT EMPRESA AS empresa,
                                        CANAL_ACESSO AS canalAcesso,
                                        DES_CANAL_ACESSO AS desCanalAcesso,
                                        ATIVO AS ativo
                                        FROM CAC_CANAL_ACESSO
                                        WHERE EMPRESA = {empresa} ORDER BY CANAL_ACESSO";
            return DbContext.ObterLista<CacCanalAcessoModel>(sql).ToArray();
        }

        public void PostCanalAcesso(CacCanalAcessoModel cacCanalAcessoModel)
        {
            // A missing or blank active flag defaults to 'S', so new channels are active unless
            // the caller says otherwise.
            if (cacCanalAcessoModel.ativo == null || cacCanalAcessoModel.ativo == ' ')
                cacCanalAcessoModel.ativo = 'S';

            string sql = @"INSERT INTO CAC_CANAL_ACESSO ( EMPRESA, CANAL_ACESSO, DES_CANAL_ACESSO, ATIVO )
                                    VALUES ( :empresa, :canalAcesso, :desCanalAcesso, :ativo )";
            DbContext.Execute(sql, cacCanalAcessoModel);
            // The log entry is tagged 'I' and keyed 'empresa-canal', and the inserted model is
            // passed as both before and after values; the second argument is fixed at 1.
            _funcoesGerais.GravaLogAlteracao(cacCanalAcessoModel.empresa, 1, "I", "CAC_CANAL_ACESSO", $"{cacCanalAcessoModel.empresa}-{cacCanalAcessoModel.canalAcesso}", cacCanalAcessoModel, cacCanalAcessoModel);
        }

        public bool VerificaBanco(int empresa, int canalAcesso)
        {
            string sql = $@"{GetSelectString()} WHERE EMPRESA = {empresa} AND CANAL_ACESSO = {canalAcesso}";

            // True when the lookup finds a row for this company and channel, false when Obter
            // returns null.
            return DbContext.Obter<CacCanalAcessoModel>(sql) != null;
        }

        private static string GetSelectString()
        {
            return @"SELECT EMPRESA AS empresa,
                        CANAL_ACESSO AS canalAcesso,
                        DES_CANAL_ACESSO AS desCanalAcesso,
                        ATIVO AS ativo
                        FROM CAC_CANAL_ACESSO";
        }

        public void PutCanalAcesso(CacCanalAcessoModel modelo, int canalAcessoUpdate)
        {
            // canalAcessoUpdate is the channel's current code and modelo.canalAcesso the new one;
            // the old row is read before the update so the log can show it as the before value.
            var originalRegistro = DbContext.Obter<CacCanalAcessoModel>($@"{GetSelectString()} where EMPRESA = {modelo.empresa} and CANAL_ACESSO = {canalAcessoUpdate}");

            if (modelo.ativo == null || modelo.ativo == ' ')
                modelo.ativo = 'S';

            // Changing channel 5 to 8 in company 1 sets CANAL_ACESSO = 8 on the row where it was
            // 5, and the log key becomes '1-8'. EMPRESA is only matched, never changed.
            string sql = $@"UPDATE CAC_CANAL_ACESSO SET
                                        CANAL_ACESSO = :canalAcesso,
                                        DES_CANAL_ACESSO = :desCanalAcesso,
                                        ATIVO = :ativo
                                        WHERE EMPRESA = :empresa
                                        AND CANAL_ACESSO = {canalAcessoUpdate}";
            DbContext.Execute(sql, modelo);
            _funcoesGerais.GravaLogAlteracao(modelo.empresa, 1, "A", "CAC_CANAL_ACESSO", $"{modelo.empresa}-{modelo.canalAcesso}", originalRegistro, modelo);
        }

        public void DeleteCanalAcesso(int empresa, int canalAcesso)
        {
            // The row is fetched before deletion because it is gone afterwards; it is logged as
            // both before and after values under tag 'E'.
            var modeloDel = DbContext.Obter<CacCanalAcessoModel>($@"{GetSelectString()} where EMPRESA = {empresa} and CANAL_ACESSO = {canalAcesso}");
            string sql = $@"DELETE FROM CAC_CANAL_ACESSO WHERE EMPRESA = {empresa} AND CANAL_ACESSO = {canalAcesso}";
            DbContext.Execute(sql);
            _funcoesGerais.GravaLogAlteracao(empresa, 1, "E", "CAC_CANAL_ACESSO", $"{empresa}-{canalAcesso}", modeloDel, modeloDel);
        }

        public SelRegistro SelRegistroCacCanalAcesso(SelRegistroCacCanalAcessoRequest filtro)
        {
            var commandText = @"SELECT
                                    CANAL_ACESSO,
                                    DES_CANAL_ACESSO
                                FROM
                                    CAC_CANAL_ACESSO
                                WHERE
                                    ATIVO = 'S'";

            // The company filter is added only when one is given; without it, active channels of
            // all companies are listed, though Parameters still carries the null Empresa.
            if (filtro.Empresa != null)
            {
                commandText += " AND EMPRESA = :Empresa";
            }

            commandText += " ORDER BY DES_CANAL_ACESSO";

            var retorno = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Código",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new[] { "Código", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = filtro.MultiplaEscolha,
                fCommandText = commandText,
                Parameters = (new { filtro.Empresa }),
                fSelecionados = filtro.Selecionados
            };
            // execute() is called before returning, so callers get the lookup after it has run.
            retorno.execute();
            return retorno;

        }
    }
}
