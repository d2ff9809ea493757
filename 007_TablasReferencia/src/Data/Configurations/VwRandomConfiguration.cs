/*
 * Maps VwRandom to the database view vwRandom. EF Core queries it, and migrations do not create a
 * table for it.
 */
using TablasReferencia.Models.POCO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace TablasReferencia.Data.Configurations
{
    public class VwRandomConfiguration : IEntityTypeConfiguration<VwRandom>
    {
        public void Configure(EntityTypeBuilder<VwRandom> entity)
        {
            entity.ToView("vwRandom");
        }
    }


}
