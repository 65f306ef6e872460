/*
 * Reads and maintains supplier rows in OFI_FORNECEDOR for one company, and writes a change-log
 * entry through FuncoesGerais.GravaLogAlteracao after each insert, update or delete. GetSelect
 * supplies the shared column list, whose aliases match OfiFornecedorModel. The update and delete
 * paths use it to load the current row before changing it, so the log can hold the prior values.
 * SelRegistroPecaFornecedor builds and runs a SelRegistro picker that lists the company's
 * suppliers.
 */
using MelveLin.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Modulos;

namespace MelveLin.Oficina.Modulo;

public class OfiFornecedorModulo : BaseModulo
{
    /// <summary>
    /// Helper used here only to write the change log after each write.
    /// </summary>
    private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

    /// <summary>
    /// Base query for one company, with the company number placed into the text. Callers append
    /// either an order clause or an extra condition on FORNECEDOR.
    /// </summary>
    private string GetSelect(int empresa)
    {
        return @$"select EMPRESA as Empresa,
                        FORNECEDOR as Fornecedor,
                        DES_FORNECEDOR as DesFornecedor
                        from OFI_FORNECEDOR where EMPRESA = {empresa}";
    }

    public List<OfiFornecedorModel> GetOfiFornecedor(int empresa)
    {
        string sql = GetSelect(empresa) + " order by FORNECEDOR";
        return DbContext.ObterLista<OfiFornecedorModel>(sql);
    }

    public bool VerificaBanco(int empresa, string fornecedor)
    {
        // True when a row with this company and supplier pair exists; no row content is read or
        // returned.
        return ExisteRegistro("OFI_FORNECEDOR", "EMPRESA = :Empresa and FORNECEDOR = :Fornecedor", new { empresa, fornecedor });
    }

    // POST
    public void PostOfiFornecedor(OfiFornecedorModel model)
    {
        string Sql = @"insert into OFI_FORNECEDOR 
                                     ( EMPRESA , FORNECEDOR , DES_FORNECEDOR )
                                    values
                                     (:Empresa, :Fornecedor, :DesFornecedor)";
        DbContext.Execute(Sql, model);
        // An insert has no prior state, so the new model is passed as both old and new values. The
        // log key is company and supplier joined by a hyphen, e.g. 3-ABC.
        _funcoesGerais.GravaLogAlteracao(model.Empresa, 1, "I", "OFI_FORNECEDOR", $"{model.Empresa}-{model.Fornecedor}", model, model, null);
    }

    // PUT
    public void PutOfiFornecedor(OfiFornecedorModel model, int empresa, string fornecedor)
    {
        // New values come from the model, while EmpresaOld and FornecedorOld carry the current
        // key, which lets the supplier code itself be renamed.
        var p = new
        {
            model.Empresa,
            model.Fornecedor,
            model.DesFornecedor,
            EmpresaOld = empresa,
            FornecedorOld = fornecedor
        };
        // Loaded before the update runs, because afterwards a renamed row could no longer be found
        // under the old key and the log would lose the previous values.
        OfiFornecedorModel modeloAntigo = DbContext.Obter<OfiFornecedorModel>(GetSelect(empresa) + @" and FORNECEDOR = :FornecedorOld", p);

        // EMPRESA is only used to find the row and is never set, so a different model.Empresa does
        // not move a supplier to another company.
        string Sql = @"update OFI_FORNECEDOR set
                                     FORNECEDOR = :Fornecedor,
                                     DES_FORNECEDOR = :DesFornecedor
                                    where
                                     EMPRESA = :EmpresaOld and
                                     FORNECEDOR = :FornecedorOld";
        DbContext.Execute(Sql, p);
        // The log key is built from the new supplier code, not the old one.
        _funcoesGerais.GravaLogAlteracao(model.Empresa, 1, "A", "OFI_FORNECEDOR", $"{model.Empresa}-{model.Fornecedor}", modeloAntigo, model);
    }
    // DELETE
    public void DeleteOfiFornecedor(int empresa, string fornecedor)
    {
        var p = new
        {
            Empresa = empresa,
            Fornecedor = fornecedor
        };
        // Read first so the deleted content can still be logged once the row is gone.
        OfiFornecedorModel modeloDeletado = DbContext.Obter<OfiFornecedorModel>(GetSelect(empresa) + @" and FORNECEDOR = :Fornecedor", p);

        string Sql = @"delete from OFI_FORNECEDOR where EMPRESA = :Empresa and FORNECEDOR = :Fornecedor";
        DbContext.Execute(Sql, p);
        _funcoesGerais.GravaLogAlteracao(empresa, 1, "E", "OFI_FORNECEDOR", $"{empresa}-{fornecedor}", modeloDeletado, modeloDeletado);
    }

    public Utils.CNPComponentes.SelRegistro SelRegistroPecaFornecedor(SelRegistroPecaFornecedorRequestModel pFiltro, bool fMultiplaEscolha)
    {
        string strSQL = $@" SELECT FORNECEDOR Fornecedor,
                            DES_FORNECEDOR DesFornecedor
                            FROM OFI_FORNECEDOR
                            WHERE EMPRESA = {pFiltro.Empresa}
                            ORDER BY FORNECEDOR";

        // Picker settings: key column Fornecedor, ';' between fields and ',' between records, with
        // the codes in pFiltro.Selecionados preselected. execute fills the picker before it is
        // returned.
        Utils.CNPComponentes.SelRegistro SelRegistro = new Utils.CNPComponentes.SelRegistro()
        {
            fChaveTipoString = false,
            fCampoChave = "Fornecedor",
            fCampoDescricao = "Descrição Fornecedor",
            fSeparadorCampo = ";",
            fSeparadorRegistro = ",",
            fCommandText = strSQL,
            Colunas = new string[2] { "Fornecedor", "Descrição Fornecedor" },
            fIndice = 0,
            fMultiplaEscolha = fMultiplaEscolha,
            fSelecionados = pFiltro.Selecionados
        };
        SelRegistro.execute();

        return SelRegistro;
    }
}
