/*
 * Names what a paged request iterates over: customers, vehicles, parts or operations, valued 0 to
 * 3.
 */
namespace MelveLin.DTO.Models.Fabrica.Braritia
{
    public enum PaginationBy
    {
        CUSTOMERS,
        VEHICLES,
        PARTS,
        OPERATIONS
    }
}
