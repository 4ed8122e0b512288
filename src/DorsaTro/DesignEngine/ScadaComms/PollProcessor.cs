/*
 * Plans and decodes the polling of gencomm registers. CombineIntoPollList sorts pending read
 * requests by start address and merges neighbours on the same page (addresses sharing the high
 * byte) into as few reads as the page end and Constants.ModbusMaximumReadRegisters allow. Batch
 * reads become fixed-size chunks, and splittable requests are cut at page or size limits. The
 * 3-argument addToPollList carries a running combined request that may still grow, addPollToList
 * breaks a request up before it joins the list, and the 2-argument addToPollList flushes a
 * finished one as a GenCommAddress. After polling, DecodeResults maps the PollResponses back onto
 * each original request whose feedback is still alive and active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorsaTro.Comms;
using DorsaTro.Exceptions;
using DorsaTro.Utilities;

namespace DorsaTro.DesignEngine.ScadaComms
{
    public static class PollProcessor
    {
        /// <summary>
        /// Combines gencomm requests into flattened list of GenCommReadInfo's which can then be used in a subsequent poll. 
        /// </summary>
        public static List<GenCommAddress> CombineIntoPollList(List<ReadRequestWithFeedback> requests)
        {
            var pollList = new List<GenCommAddress>();

            //sort the requests so they are monotonically increasing by register number.
            requests.Sort(Compare);

            GenCommReadRequest combined = null;
            foreach (var requestFeedbackPair in requests)
            {
                // combined is the read still being built and is not yet in pollList, which is why
                // it is flushed once more after the loop.
                combined = addToPollList(combined, requestFeedbackPair.Request, pollList);
            }

            //tack the last element, if there is one, onto the list.
            addToPollList(combined, pollList);

            return pollList;
        }

        /// <summary>
        /// makes sure we honor batch reads, and max register read counts.
        /// </summary>
        private static GenCommReadRequest addPollToList(GenCommReadRequest batchOrMultipageRequest, List<GenCommAddress> pollList)
        {
            // A batch read becomes chunks of at most BatchReadSize registers, each added to
            // pollList at once, with the start address advancing by one per chunk rather than by
            // the chunk size. For 250 registers at 0x1000 with BatchReadSize 100 this adds
            // (0x1000, 100), (0x1001, 100) and (0x1002, 50), the same shape decodeBatchResult
            // later looks for.
            if (batchOrMultipageRequest.IsBatchRead)
            {
                //this is a batch read, break it up to conform with the reads-per-request limit.
                int batchRegsRemaining = batchOrMultipageRequest.RegisterCount;
                ushort startReadAddress = batchOrMultipageRequest.StartAddress;
                while (batchRegsRemaining > 0)
                {
                    //either read the max batch size, or whatever is left
                    int readSize = Math.Min(batchRegsRemaining, batchOrMultipageRequest.BatchReadSize);
                    addToPollList(new GenCommReadRequest(startReadAddress, readSize, 0, false, false, batchOrMultipageRequest.BatchReadSize), pollList);
                    batchRegsRemaining -= readSize;
                    ++startReadAddress;
                }
                // Nothing of a batch read is left to merge, so null is returned and the next
                // request starts a fresh combined read.
                batchOrMultipageRequest = null;
            }
            //if we exceed a page, we need to read the first chunk of registers on that page, and then
            //make the second request a part of the next poll cycle.
            else
            {
                //maximum address that ends on a page boundary.
                ushort maxPagedReadEndAddress = (ushort)(batchOrMultipageRequest.StartAddress | 0xFF);

                //we want to read as many registers as possible to conform with the comms read max.
                int maxSingleReadEndAddress = batchOrMultipageRequest.StartAddress + Constants.ModbusMaximumReadRegisters - 1;

                //choose whichever if the smaller of the two.
                ushort readEndAddress = (ushort)Math.Min(maxPagedReadEndAddress, maxSingleReadEndAddress);

                //detect if we need to spill over to the next Read.
                //there is one edge condition where it exactly ends on a page boundary.
                if (batchOrMultipageRequest.EndAddress > readEndAddress)
                {
                    // The read ends at whichever comes first: the end of the start address's page
                    // or the last address one maximum-size read reaches. For a request from 0x10F0
                    // to 0x1120, with a maximum of at least 16, that end is 0x10FF, so 0x10F0 to
                    // 0x10FF is added now and 0x1100 to 0x1120 goes back through this method. A
                    // request that must stay whole throws here instead.
                    if (!batchOrMultipageRequest.Splittable)
                    {
                        throw new DSEException(Resources.CommunicationsGencommSplitPage);
                    }
                    //Split the request into two requests, one individual and one page spanning,
                    //then add the first individual request to our response.
                    addToPollList(new GenCommReadRequest(batchOrMultipageRequest.StartAddress, readEndAddress - batchOrMultipageRequest.StartAddress + 1, false), pollList);

                    //we know set the page spanning request so it starts at the next page.
                    ushort newStartReadAddress = (ushort)(readEndAddress + 1);
                    // Recursion cuts the remainder again if it still crosses a page or exceeds the
                    // maximum; the final piece is returned rather than added, so later requests
                    // can still merge into it.
                    return addPollToList(new GenCommReadRequest(newStartReadAddress,
                                                                    batchOrMultipageRequest.EndAddress - newStartReadAddress + 1,
                                                                    (byte)(batchOrMultipageRequest.EndAddress & 0xFF),
                                                                    true), pollList);
                }
            }
            // A request that fits in one read is returned without being added, so it becomes the
            // running combined read.
            return batchOrMultipageRequest;
        }

        
        /// <summary>
        /// Combine an original read request (which may be batch or multiple pages) into
        /// an existing read request, returning a new combined read request, and adding the separated request to the list.
        /// </summary>
        private static GenCommReadRequest addToPollList(GenCommReadRequest combined, GenCommReadRequest nextRequest, List<GenCommAddress> pollList)
        {
            //if there is no element in the combined buffer...
            if (null == combined)
            {
                //initialize a new combined element...
                combined = addPollToList(nextRequest, pollList);
                return combined;
            }
            
            // Batch, individual, different-page and gapped requests never merge: each branch below
            // flushes combined to pollList and restarts from nextRequest through addPollToList.
            if (combined.IsBatchRead || nextRequest.IsBatchRead)
            {
                //just push the combined request onto the list.
                addToPollList(combined, pollList);
                
                //and use next Read as a starting point for subsequent reads.
                combined = addPollToList(nextRequest, pollList);
                return combined;
            }

            //Don't read individual items together
            if (combined.Individual || nextRequest.Individual)
            {
                //just push the combined request onto the list.
                addToPollList(combined, pollList);

                //and use next Read as a starting point for subsequent reads.
                combined = addPollToList(nextRequest, pollList);
                return combined;
            }

            //nextRequest starts on a different page, so just stick it into a new buffer.
            if (nextRequest.StartPage != combined.StartPage)
            {
                //just push the combined request onto the list.
                addToPollList(combined, pollList);

                //and use this Read as a starting point for subsequent reads.
                combined = addPollToList(nextRequest, pollList);
                return combined; 
            }

            // A request that starts exactly one past combined.MaxReadableEndAddress still counts
            // as adjacent and merges; anything later leaves a gap that is not read across.
            if (nextRequest.StartAddress > combined.MaxReadableEndAddress + 1)
            {
                //just push the combined request onto the list, we're skipping a gap.
                addToPollList(combined, pollList);

                //and use this Read as a starting point for subsequent reads.
                combined = addPollToList(nextRequest, pollList);
                return combined;
            }
            
            //we know the nextRequest is on the same page as the combined request:
            //if next request is outside the limit of a single read, but non-splittable
            if (!nextRequest.Splittable && nextRequest.EndAddress >= combined.StartAddress + Constants.ModbusMaximumReadRegisters)
            {
                //just push the combined request onto the list, it's done.
                addToPollList(combined, pollList);

                //and use nextRequest as a starting point for subsequent reads.
                combined = addPollToList(nextRequest, pollList);
                return combined;
            }
            
            //if this sufficiently expands the existing Read to do what we want,
            if (nextRequest.EndAddress < combined.StartAddress + Constants.ModbusMaximumReadRegisters)
            {
                //stretch the combined request to include the attributes of nextRequest.
                byte newMaxReadableEnd = (byte)Math.Max(combined.MaxReadableEndAddress,
                                                        nextRequest.MaxReadableEndAddress & 0xFF);
                // Merging keeps combined's start and stretches to the later of the two ends:
                // 0x0100 to 0x0109 and 0x0105 to 0x0118 become 0x0100 with 25 registers when the
                // maximum is at least 25. Non-splittable requests that would not fit were closed
                // off above, so only splittable ones reach the split branch.
                combined = new GenCommReadRequest(combined.StartAddress,
                                                  Math.Max((int)combined.EndAddress, (int)nextRequest.EndAddress) - combined.StartAddress + 1,
                                                  newMaxReadableEnd,
                                                  false);
            }
            else //otherwise we need to split the request into two pages...
            {
                //break off the combined request, up to the page end or the read limit
                ushort fullEnd = (ushort)Math.Min(combined.StartAddress | 0xFF, combined.StartAddress + Constants.ModbusMaximumReadRegisters - 1);
                // The part of combined that fits, up to its page end or the read maximum, is
                // closed off; the rest, from the next address through nextRequest's end, becomes a
                // new request that addPollToList may split again and that comes back as the new
                // combined read.
                addToPollList(new GenCommReadRequest(combined.StartAddress, fullEnd - combined.StartAddress + 1, false), pollList);
                ushort newStartAddress = (ushort)(fullEnd + 1);

                //and start the Read over again at the boundary after this one.
                combined = addPollToList(new GenCommReadRequest(newStartAddress,
                                                  nextRequest.EndAddress - newStartAddress + 1,
                                                  (byte)(nextRequest.MaxReadableEndAddress & 0xFF),
                                                  nextRequest.Splittable), pollList);
            }
            
            return combined;
        }

        /// <summary>
        /// Simple routine to push the combined GenCommReadRequest onto the list; makes the 'add' code a little cleaner.
        /// </summary>
        private static void addToPollList(GenCommAddress combined, List<GenCommAddress> pollList)
        {
            //flush the buffer if we have one.
            if (null != combined)
            {
                // Only the start and count go into the poll list; flags such as batch or
                // individual stay with the original requests for decoding. A null combined adds
                // nothing.
                pollList.Add(new GenCommAddress(combined.StartAddress, combined.RegisterCount));
                CommsLogger.WriteLine(Resources.CommunicationsFinalPollList,
                                         combined.StartAddress,
                                         combined.EndAddress,
                                         combined.RegisterCount);
            }
        }

        /// <summary>
        /// sort comparison for ReadRequestWithFeedback.
        /// </summary>
        private static int Compare(ReadRequestWithFeedback lhs, ReadRequestWithFeedback rhs)
        {
            //this sorts so contiguously requested addresses are adjacent
            return lhs.Request.StartAddress - rhs.Request.StartAddress;
        }

        /// <summary>
        /// Breakup the gencomm responses into individual large message responses, 
        /// matching the original requests.
        /// </summary>
        public static List<Tuple<ReadRequestWithFeedback, PollResponse>> DecodeResults(List<ReadRequestWithFeedback> requests, IList<PollResponse> results)
        {
            var decodedResults = new List<Tuple<ReadRequestWithFeedback, PollResponse>>();

            foreach (var request in requests)
            {
                // Feedback is held weakly, so Target is null once the requester has been
                // collected; such requests, and inactive ones, get no entry at all in the returned
                // list.
                IGenCommReadFeedback feedback = request.Feedback.Target as IGenCommReadFeedback;
                if (null != feedback && feedback.Active)
                {
                    PollResponse response = decodeResult(request.Request, results);
                    if (null == response)
                    {
                        decodedResults.Add(new Tuple<ReadRequestWithFeedback, PollResponse>(request, null));
                    }
                    else
                    {
                        decodedResults.Add(new Tuple<ReadRequestWithFeedback, PollResponse>(request, response));
                    }
                }
            }
            return decodedResults;
        }

        /// <summary>
        /// Helper method to do the actual decoding of a result.
        /// </summary>
        private static PollResponse decodeResult(GenCommReadRequest request, IList<PollResponse> results)
        {
            //decode the results - first see if this Read was valid
            PollResponse listResp = null;


            // Batch reads were polled as chunks with advancing start addresses, so they are
            // matched chunk by chunk; every other request is stitched from whatever results
            // overlap its range.
            if (request.IsBatchRead)
            {
                listResp = decodeBatchResult(request, results);
            }
            else
            {
                //Check to see if all pieces are valid
                int address = request.StartAddress;
                int remaining = request.RegisterCount;
                ushort[] data = new ushort[remaining];

                int resultsCount = results.Count;
                int index = 0;
                int cnt = 0;

                // Stays Missing if no result covers the next needed address; otherwise it takes
                // the status of the first failed result met.
                PollResponse.PollResult overallResult = PollResponse.PollResult.Missing;

                //for each of the collected results, check to see if it overlaps what we're looking for
                while (remaining > 0 && index < resultsCount)
                {
                    // Results are scanned once in list order, which must ascend by address:
                    // results ending before the needed address are passed over, and the first one
                    // starting after it ends the search at a gap.
                    PollResponse curResult = results[index];
                    ++index;

                    //this result includes the right end of our response.
                    if (curResult.address.EndAddress >= address)
                    {
                        //we look only look for equality in th individual case.
                        //if the start address clearly exceeds our address, we can break out of here.
                        if (curResult.address.StartAddress > address)
                        {
                            break;
                        }

                        // An individual request accepts only a result that starts exactly at its
                        // own address; other requests can take a slice from any result that covers
                        // it.
                        if (!request.Individual || curResult.address.StartAddress == address)
                        {
                            // If a result holds fewer values than its address range claims, the
                            // indexing below throws and the catch reports Timeout.
                            try
                            {
                                if (PollResponse.PollResult.Valid == curResult.result)
                                {
                                    // Copies the overlap: for a request 0x0105 to 0x0109 and a
                                    // valid result 0x0100 to 0x0118, offset is 5 and cpy is
                                    // min(20, 5) = 5, so that one result completes it. A request
                                    // spanning two results takes the rest from the next result at
                                    // the advanced address.
                                    int offset = address - curResult.address.StartAddress;
                                    int cpy = Math.Min(curResult.address.EndAddress - address + 1, remaining);

                                    for (int i = 0; i < cpy; ++i)
                                    {
                                        data[cnt + i] = curResult.values[offset + i];
                                    }

                                    cnt += cpy;
                                    remaining -= cpy;
                                    address += cpy;
                                }
                                else
                                {
                                    // A timed-out or excepted result stops decoding, and the
                                    // request takes on that status.
                                    overallResult = curResult.result;
                                    break;
                                }
                            }
                            catch
                            {
                                //if we catch an exception, then the individual poll didn't return the expected number of results
                                //so we'll just mark this as a failed poll and discard.
                                overallResult = PollResponse.PollResult.Timeout;
                                remaining = 1; //set remaining to nonzero so we know it didn't complete
                                break;
                            }
                        }
                    }
                }

                // Values are returned only when every register was copied; any shortfall returns
                // the request with the recorded status and no values.
                if (0 == remaining)
                {
                    //construct the result for this request
                    listResp = new PollResponse()
                                   {
                                       address = request,
                                       result = PollResponse.PollResult.Valid,
                                       values = new WordArray(data)
                                   };
                }
                else
                {
                    listResp = new PollResponse()
                                   {
                                       address = request,
                                       result = overallResult
                                   };
                }
            }
            return listResp;
        }

        /// <summary>
        /// decodes a single batch result
        /// </summary>
        private static PollResponse decodeBatchResult(GenCommReadRequest request, IList<PollResponse> results)
        {
            ushort startAddress = request.StartAddress;
            int remaining = request.RegisterCount;

            List<ushort> data = new List<ushort>();

            PollResponse response = new PollResponse()
                                        {
                                            address = request, 
                                            result = PollResponse.PollResult.Missing
                                        };
            while (remaining > 0)
            {
                //try to find same read
                int readSize = Math.Min(remaining, request.BatchReadSize);
                // Looks for a result with exactly this chunk's start and size, in the
                // start-plus-one-per-chunk layout addPollToList produced; the first missing chunk
                // stops the search.
                PollResponse pollResp = results.FirstOrDefault(r => r.address.StartAddress == startAddress &&
                                                               r.address.RegisterCount == readSize);

                //if the response is not found, we know we're incomplete.
                if (null == pollResp)
                {
                    break;
                }

                // Set for each chunk found, together with that chunk's values; both are replaced
                // below, either by the full concatenation or by null and Missing.
                response.result = PollResponse.PollResult.Valid;
                response.values = pollResp.values;
                
                data.AddRange(pollResp.values);
                remaining -= readSize;
                ++startAddress;
            }

            //if we aren't complete, null the result
            if (data.Count != request.RegisterCount)
            {
                // Complete means the chunks gave exactly RegisterCount values in total, so a chunk
                // that returned fewer values than its size also leaves the request Missing.
                response.values = null;
                if (PollResponse.PollResult.Valid == response.result)
                {
                    response.result = PollResponse.PollResult.Missing;
                }
            }
            else
            {
                response.values = new WordArray(data.ToArray());
            }
            return response;
        }

        #region type decl

        /// <summary>
        /// Simple class to store a poll response
        /// </summary>
        public class PollResponse
        {
            /// <summary>
            /// Valid is the only status whose values are used; Missing marks registers that no poll
            /// result covered.
            /// </summary>
            public enum PollResult
            {
                Valid,
                Timeout,
                Exception,
                Missing,
            }

            public PollResult result;

            public GenCommAddress address;

            /// <summary>
            /// In responses built by the decoders, this is set only when result is Valid and is
            /// null otherwise.
            /// </summary>
            public WordArray values;

            /// <summary>
            /// Overloads rather than overrides object.Equals, so it applies only to calls with a
            /// PollResponse argument; two responses match when address and status agree and their
            /// values are both null or hold the same words in order.
            /// </summary>
            public bool Equals(PollResponse other)
            {
                bool bEqual = false;
                if (address.Equals(other.address) && result == other.result)
                {
                    //If they are all valid, make sure the contents are equal
                    if (null == values && null == other.values)
                    {
                        bEqual = true;
                    }
                    else if (null == values || null == other.values)
                    {
                        bEqual = false;
                    }
                    else
                    {
                        bEqual = values.SequenceEqual(other.values);
                    }
                }
                return bEqual;
            }
        }
        #endregion
    }
}
