/*
 * Stored entity holding a single DateTime value beside its entity ID.
 */
using MongoDB.Entities;
using System;

namespace PelroRo.MongoModels;

public class State : Entity
{
    public DateTime Date { get; set; }
}
