/*
 * Callback signature that hands a list of GlyhqdProjectTable rows to subscribers.
 */
using System.Collections.Generic;

using FileVerification.Fenreno.Model;


namespace FileVerification.Fenreno
{
    public delegate void QdAddHandler(List<GlyhqdProjectTable> qds);
}
