-- The Resourcing database (PostgreSQL): every table and column that the model's mappings name.
-- Ids are the string form of the objects' identities.

CREATE TABLE authentication (
    id varchar(64) PRIMARY KEY,
    user_name text,
    user_password text
);

CREATE TABLE capability (
    id varchar(64) PRIMARY KEY,
    skill_id text,
    skill_level_id text
);

CREATE TABLE project (
    id varchar(64) PRIMARY KEY,
    name text,
    start_time timestamp,
    end_time timestamp,
    enabled boolean
);

CREATE TABLE resource (
    id varchar(64) PRIMARY KEY,
    user_id text,
    bookable boolean,
    enabled boolean,
    show_welcome_message boolean
);

CREATE TABLE resource_assignment (
    id varchar(64) PRIMARY KEY,
    project_id text,
    resource_id text,
    start_time timestamp,
    end_time timestamp,
    percent_allocated integer
);

CREATE TABLE resource_capability (
    id varchar(64) PRIMARY KEY,
    resource_id text,
    capability_id text
);

CREATE TABLE resource_placeholder (
    id varchar(64) PRIMARY KEY,
    project_id text,
    name text,
    start_time timestamp,
    end_time timestamp
);

CREATE TABLE security_permission_type (
    id varchar(64) PRIMARY KEY,
    permission_type_name text,
    description text,
    actions text
);

CREATE TABLE security_user (
    id varchar(64) PRIMARY KEY,
    user_name text,
    first_name text,
    last_name text,
    email text
);

CREATE TABLE security_user_permission_type (
    id varchar(64) PRIMARY KEY,
    user_id text,
    permission_type_id text
);

CREATE TABLE skill (
    id varchar(64) PRIMARY KEY,
    name text
);

CREATE TABLE skill_level (
    id varchar(64) PRIMARY KEY,
    name text
);

CREATE TABLE system_information (
    id varchar(64) PRIMARY KEY,
    build_number text,
    instance_id text
);

CREATE TABLE system_preference (
    id varchar(64) PRIMARY KEY,
    preference_name text,
    preference_value text
);

CREATE TABLE time_off (
    id varchar(64) PRIMARY KEY,
    name text
);

CREATE TABLE time_off_booking (
    id varchar(64) PRIMARY KEY,
    resource_id text,
    time_off_id text,
    start_time timestamp,
    end_time timestamp
);

-- The product's row: its id, and the version of the Resourcing assembly that the application checks at start.
INSERT INTO system_information (id, build_number, instance_id)
VALUES ('05ac0424-b1de-42b5-9b72-605e38d55e75', '1.0.9.0', '');
